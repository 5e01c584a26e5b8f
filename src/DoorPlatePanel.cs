/*
 * Shows the panel for a house door plate and runs the house-moving purchase flow. If the plate
 * lists more than one house, it opens a house list panel. For a single house, it shows the member
 * list when the house has a leader, and otherwise offers a move. The move flow goes through three
 * alerts in turn: an offer (openMovingPanel), a purchase confirmation (movingBuyButtonClick), then
 * the result (confirmYesButtonClick), whose OK button switches area. Animals are paused on open
 * and resumed by Close or ChangeArea. Alert buttons name their handlers as strings, so renaming a
 * handler means changing its string too.
 */
using UnityEngine;

public class DoorPlatePanel : AbstractPanel
{
	/// <summary>
	/// Reasons a move is refused; OK means allowed, and every other value has its own text in
	/// getMovingErrorText.
	/// </summary>
	private enum MovingErrorCode
	{
		OK,
		Minor,
		NoPrivilege,
		SpecialHouse,
		Fountain,
		Castle,
		Farmer,
		Gunner
	}

	private ZoneDoorPlate doorPlate;

	/// <summary>
	/// Index into the plate's target houses; HouseInfo sets it and openMovingPanel reads it.
	/// </summary>
	private int currentIndex;

	/// <summary>
	/// Target area and price cached by openMovingPanel, then reused by the confirmation texts and
	/// the final move.
	/// </summary>
	private AreaName movingArea;

	private int movingPrice;

	public ZoneDoorPlate DoorPlate => doorPlate;

	/// <summary>
	/// For a multi-house plate, closing a sub-panel keeps this panel open so the house list stays
	/// usable.
	/// </summary>
	private bool isHousingComplex => doorPlate.TargetHouses.Length > 1;

	public void Initialize(ZoneDoorPlate doorPlate)
	{
		initialize();
		// A null plate or one with no houses returns before animals are paused, so nothing is
		// shown.
		if (null != doorPlate && doorPlate.TargetHouses != null && doorPlate.TargetHouses.Length > 0)
		{
			this.doorPlate = doorPlate;
			this.doorPlate.Reload();
			if (isHousingComplex)
			{
				openHousingComplexListPanel();
			}
			else
			{
				HouseInfo();
			}
		}
		else
		{
			return;
		}
		// Paired with ResumeAllAnimals in Close and in ChangeArea.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
	}

	protected override void addMaskCollider()
	{
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}

	/// <summary>
	/// The finished move ends here instead of in Close, so this method releases the pause taken in
	/// Initialize.
	/// </summary>
	public void ChangeArea(AreaName areaName)
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		WorldData.PlayerData.ChangeCurrentArea(areaName);
	}

	private void openHousingComplexListPanel()
	{
		Root.AddHouseListPanel(this);
	}

	/// <summary>
	/// A house with a leader shows its members; a house without one goes to the move offer.
	/// </summary>
	public void HouseInfo(int index = 0)
	{
		currentIndex = index;
		HumanData leader = doorPlate.GetLeader(index);
		if (leader != null)
		{
			Root.AddHouseMemberListPanel(doorPlate, index, houseMemberListPanelClosed);
		}
		else
		{
			openMovingPanel();
		}
	}

	/// <summary>
	/// Callback from the member list; a single-house plate closes with it.
	/// </summary>
	public void houseMemberListPanelClosed()
	{
		if (!isHousingComplex)
		{
			Close();
		}
	}

	private string homeAreaText => AreaData.GetAreaName(playerData.HomeArea);

	private string movingAreaText => AreaData.GetAreaName(movingArea);

	private string movingPriceText => movingPrice.ToString("#,0");

	private string moneyText => playerData.Money.ToString("#,0");

	/// <summary>
	/// Money left after paying, for example 50000 - 30000 formatted as "20,000".
	/// </summary>
	private string movedMoneyText => (playerData.Money - movingPrice).ToString("#,0");

	/// <summary>
	/// Null for OK; openMovingPanel only asks for the text when the code is not OK.
	/// </summary>
	private static string getMovingErrorText(MovingErrorCode code)
	{
		switch (code)
		{
		case MovingErrorCode.Minor:
			return SystemTextExt.GetText(SystemText.MovingErrorMinor);
		case MovingErrorCode.NoPrivilege:
			return SystemTextExt.GetText(SystemText.MovingErrorNoPrivilege);
		case MovingErrorCode.SpecialHouse:
			return SystemTextExt.GetText(SystemText.MovingErrorSpecialHouse);
		case MovingErrorCode.Fountain:
			return SystemTextExt.GetText(SystemText.MovingErrorFountain);
		case MovingErrorCode.Castle:
			return SystemTextExt.GetText(SystemText.MovingErrorCastle);
		case MovingErrorCode.Farmer:
			return SystemTextExt.GetText(SystemText.MovingErrorFarmer);
		case MovingErrorCode.Gunner:
			return SystemTextExt.GetText(SystemText.MovingErrorGunner);
		default:
			return null;
		}
	}

	/// <summary>
	/// Checks run in a fixed order and the first failure wins. A home category other than the four
	/// listed falls through to OK.
	/// </summary>
	private MovingErrorCode checkMovingError
	{
		get
		{
			if (!playerData.IsAdult)
			{
				return MovingErrorCode.Minor;
			}
			if (!playerData.TestHouseMovingPrivilege())
			{
				return MovingErrorCode.NoPrivilege;
			}
			// A price of zero marks a house that cannot be bought.
			if (AreaData.HomePrice(movingArea, playerData) == 0)
			{
				return MovingErrorCode.SpecialHouse;
			}
			switch (AreaData.IsUnlockedHouse(playerData, movingArea))
			{
			case AreaData.HomeCategory.Fountain:
				return MovingErrorCode.Fountain;
			case AreaData.HomeCategory.Castle:
				return MovingErrorCode.Castle;
			case AreaData.HomeCategory.Farmer:
				return MovingErrorCode.Farmer;
			case AreaData.HomeCategory.Gunner:
				return MovingErrorCode.Gunner;
			}
			return MovingErrorCode.OK;
		}
	}

	private void openMovingPanel()
	{
		movingArea = doorPlate.GetTargetHouse(currentIndex);
		movingPrice = AreaData.HomePrice(movingArea, playerData);
		MovingErrorCode checkMovingError = this.checkMovingError;
		bool isMovable = checkMovingError == MovingErrorCode.OK;
		// Being allowed to move and having enough money are judged separately. An allowed house
		// the player cannot afford still shows the price, a shortage warning and the money in red,
		// but offers only Back.
		bool isMoneyEnough = playerData.Money >= movingPrice;
		string areaName = AreaData.GetAreaName(movingArea);
		string message;
		if (isMovable)
		{
			// [ff0000]…[-] is NGUI colour markup that turns the money text red.
			message = string.Format(SystemTextExt.GetText(SystemText.MovingConfirmFormat), movingPriceText, (!isMoneyEnough) ? SystemTextExt.GetText(SystemText.WarningMoneyShortage) : SystemTextExt.GetText(SystemText.MovingOKConfirm), isMoneyEnough ? moneyText : ("[ff0000]" + moneyText + "[-]"));
		}
		else
		{
			message = getMovingErrorText(checkMovingError);
		}
		// Only the case that is both allowed and affordable gets a Moving button.
		if (isMovable && isMoneyEnough)
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[2]
			{
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), base.gameObject, "movingBackButtonClick", isClose: true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Moving), base.gameObject, "movingBuyButtonClick", isClose: true, AtlasImage.button_foot_green)
			}, areaName);
		}
		else
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), base.gameObject, "movingBackButtonClick", isClose: true, AtlasImage.button_foot_green), areaName);
		}
	}

	/// <summary>
	/// With a single house this closes the panel; in a complex the list stays open.
	/// </summary>
	private void movingBackButtonClick()
	{
		playSE("se_cancel");
		if (!isHousingComplex)
		{
			Close();
		}
	}

	private void movingBuyButtonClick()
	{
		// The second confirmation shows the current home, the target, the money now and the money
		// after paying.
		string message = string.Format(SystemTextExt.GetText(SystemText.MovingBuyConfirmFormat), homeAreaText, movingAreaText, moneyText, movedMoneyText);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Quit), base.gameObject, "confirmNoButtonClick", isClose: true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Moving), base.gameObject, "confirmYesButtonClick", isClose: true, AtlasImage.button_foot_green)
		}, (string)null);
		playSE("se_ok");
	}

	private void confirmYesButtonClick()
	{
		bool newFriendHouse = false;
		HumanData player = WorldData.PlayerData;
		// The flag is set when the current home's price is zero, which is the same zero-price rule
		// checkMovingError uses.
		if (player != null && AreaData.HomePrice(player.HomeArea, player) == 0)
		{
			newFriendHouse = true;
		}
		playerData.ChangeNewHouse(movingArea, newFriendHouse, true);
		// The game is saved right after the house change and before the result alert is shown.
		WorldData.SavePC();
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.TelopMessages.GetLastMessage, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "confirmAlertOKButtonClick", isClose: true, AtlasImage.button_foot_green));
		playSE("se_ok");
	}

	private void confirmAlertOKButtonClick()
	{
		playSE("se_ok");
		// This moves the player into the new area and resumes animals.
		ChangeArea(movingArea);
	}

	private void confirmNoButtonClick()
	{
		playSE("se_cancel");
		// Going back reopens the first offer, and openMovingPanel recomputes the price and checks.
		openMovingPanel();
	}
}
