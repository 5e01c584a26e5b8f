/*
 * Lists DD Cup fighters. Today's DD period picks the mode: subscription is purchase, battle is
 * view only, and cash is exchange. Any other period shows no list, only an alert naming the next
 * cup year. In purchase mode a price alert appears first with the list disabled, and Buy enables
 * the list for choosing a fighter. In exchange mode the close button pays out winnings. Closing
 * any alert closes the whole panel. Animals are paused until Close.
 */
using System.Collections.Generic;
using UnityEngine;

public class GibbleListPanel : AbstractListPanel
{
	public enum Mode
	{
		None,
		Purchase,
		Battle,
		Exchange
	}

	public UILabel MessageLabel;

	public UILabel CloseButtonLabel;

	/// <summary>
	/// Fighter list shown in order; each cell's rank is its list position + 1.
	/// </summary>
	private List<HumanData> humans;

	private Mode mode;

	private string getMessage(Mode mode)
	{
		switch (mode)
		{
		case Mode.Purchase:
			return SystemTextExt.GetText(SystemText.GibblePurchaseMessage);
		case Mode.Battle:
			return SystemTextExt.GetText(SystemText.GibbleBattleMessage);
		case Mode.Exchange:
			return SystemTextExt.GetText(SystemText.GibbleExchangeMessage);
		default:
			return null;
		}
	}

	private void Start()
	{
		playSE("se_winopen");
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		string title;
		switch (WorldData.SaveData.Today.TestDragonDrop)
		{
		case GameDate.PeriodDD.Subscription:
			mode = Mode.Purchase;
			title = SystemTextExt.GetText(SystemText.TitleGibblePurchase);
			break;
		case GameDate.PeriodDD.Battle:
			mode = Mode.Battle;
			title = SystemTextExt.GetText(SystemText.TitleGibbleBattle);
			break;
		case GameDate.PeriodDD.Cash:
			mode = Mode.Exchange;
			title = SystemTextExt.GetText(SystemText.TitleGibbleExchange);
			break;
		default:
			mode = Mode.None;
			title = null;
			break;
		}
		// With Mode.None no title, cells or labels are set up, and only the inactive alert
		// appears.
		if (mode != Mode.None)
		{
			humans = WorldData.Companys.DDCup.Fighters;
			if (null != MessageLabel)
			{
				MessageLabel.text = getMessage(mode);
			}
			if (null != CloseButtonLabel)
			{
				// In exchange mode the close button reads Confirm, because pressing it collects
				// the payout.
				CloseButtonLabel.text = ((mode != Mode.Exchange) ? SystemTextExt.GetText(SystemText.Close) : SystemTextExt.GetText(SystemText.Confirm));
			}
			addCommonParts(title);
			initialize();
			createCellList();
		}
		if (mode == Mode.Purchase)
		{
			openPurchaseAlert();
		}
		else if (mode == Mode.None)
		{
			openInactiveAlert();
		}
	}

	protected override void createCellList()
	{
		if (humans == null)
		{
			return;
		}
		// Ranks follow list positions even when null entries are skipped, so a null at index 1
		// gives ranks 1 and 3.
		for (int i = 0; i < humans.Count; i++)
		{
			HumanData humanData = humans[i];
			if (humanData != null)
			{
				GameObject gameObject = createCell();
				if (null != gameObject)
				{
					GibbleListCell component = gameObject.GetComponent<GibbleListCell>();
					if (null != component)
					{
						component.Initialize(this, humanData, i + 1);
					}
				}
			}
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}

	/// <summary>
	/// In exchange mode, GetCash returns the player's winnings, or null when there are none.
	/// Winnings are saved, then reported with the win count, odds and gold; otherwise the next cup
	/// year is shown. The list is disabled behind the alert, and its Close button closes the panel.
	/// </summary>
	public override void CloseButtonClick()
	{
		if (mode == Mode.Exchange)
		{
			GambleData.GibbleCash cash = WorldData.Companys.DDCup.GetCash(WorldData.PlayerData);
			string message;
			if (cash != null)
			{
				WorldData.SavePC();
				message = string.Format(SystemTextExt.GetText(SystemText.WinLottery), cash.WinCount, cash.Competitive.ToString("F2"), string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), cash.WinGold));
			}
			else
			{
				message = string.Format(SystemTextExt.GetText(SystemText.EmptyGibble), WorldData.SaveData.Today.GetNextDDCupYear);
			}
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), base.gameObject, "alertCloseButtonClick", isClose: true, AtlasImage.button_foot_green));
			playSE("se_ok");
			base.PanelEnabled = false;
		}
		else
		{
			base.CloseButtonClick();
		}
	}

	/// <summary>
	/// Only purchase mode opens a profile; clicks in other modes do nothing more.
	/// </summary>
	public void OpenProfilePanel(HumanData data, float odds)
	{
		if (mode == Mode.Purchase)
		{
			Root.AddGibbleProfilePanel(data, odds);
		}
	}

	private void openInactiveAlert()
	{
		playSE("se_winopen");
		string message = string.Format(SystemTextExt.GetText(SystemText.SalesPeriod), WorldData.SaveData.Today.GetNextDDCupYear);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), base.gameObject, "alertCloseButtonClick", isClose: true, AtlasImage.button_foot_green), SystemTextExt.GetText(SystemText.DormantGibble));
		base.PanelEnabled = false;
	}

	private void openPurchaseAlert()
	{
		playSE("se_winopen");
		string arg = string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), GambleData.Price);
		string message = string.Format(SystemTextExt.GetText(SystemText.SellingPriceGibble), arg);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), base.gameObject, "alertCloseButtonClick", isClose: true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Buy), base.gameObject, "BuyButtonClick", isClose: true, AtlasImage.button_foot_green)
		}, SystemTextExt.GetText(SystemText.SaleGibbleTitle));
		base.PanelEnabled = false;
	}

	/// <summary>
	/// Enables the list so the player can choose a fighter to support.
	/// </summary>
	public void BuyButtonClick()
	{
		playSE("se_ok");
		base.PanelEnabled = true;
	}

	/// <summary>
	/// Every alert this panel opens routes its Close button here, so dismissing an alert always
	/// closes the panel.
	/// </summary>
	protected override void alertCloseButtonClick()
	{
		base.alertCloseButtonClick();
		Close();
	}
}
