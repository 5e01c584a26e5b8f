/// <summary>
/// Party setup for a limited-event dungeon that starts only after a ranking point-enable request
/// succeeds. A failed request shows an error and clears request, so the button works again.
/// </summary>
public class LimitedEventDungeonPartyPanel : DungeonPartyPanel
{
	private RankingData request;
	private const int baseSkipCost = 10;

	public override void Initialize()
	{
		addCommonParts(SystemTextExt.GetText(SystemText.TitleDungeonPartyMake), true, true);
		base.initialize();
		currentMode = Mode.Make;
	}

	public override void ConfirmStartButtonClick()
	{
		if (!isClosed)
		{
			startRequest();
		}
	}

	public override int StartDungeonCost
	{
		get
		{
			if (selectedMembers != null)
			{
				// Ten per NPC-wrapped member: three such members cost 30.
				return npcWrapMemberCount * baseSkipCost;
			}

			return 0;
		}
	}

	private void startRequest()
	{
		if (request == null)
		{
			request = RankingData.EnablePointRequest(requestOK, requestNG);
		}
	}


	private void requestOK()
	{
		startDungeon();
	}

	private void requestNG()
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "alertOKButtonClick", true));
		request = null;
	}
}
