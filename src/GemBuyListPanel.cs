/*
 * Lists every gem pack from the purchase module and buys one after a yes/no alert. Initialize
 * disables the pause panel and Close re-enables it. Picking a cell stores it as currentGem; the
 * alert's buttons call cancelBuyGem or yesBuyGem by method name on this object, and both clear
 * currentGem.
 */
using UnityEngine;

public class GemBuyListPanel : AbstractListPanel
{
	public GemCountLabel GemCountLabel;

	private GemBuyListCell currentGem;

	public void Initialize(CloseDelegate closeDelegate = null)
	{
		GameSystem.SetDisablePausePanel();
		this.closeDelegate = closeDelegate;
		addCommonParts(SystemTextExt.GetText(SystemText.BuyGem), true, true);
		initialize();
		createCellList();
		if (GemCountLabel != null)
		{
			GemCountLabel.Initialize(SystemTextExt.GetText(SystemText.HaveGemFormat), gemCountChanged);
		}
	}

	protected override void createCellList()
	{
		foreach (Unity5Purchase.GemPack listGem in Unity5Purchase.ListGems)
		{
			GameObject gameObject = createCell();
			if (gameObject != null)
			{
				GemBuyListCell component = gameObject.GetComponent<GemBuyListCell>();
				if (component != null)
				{
					component.Initialize(this, listGem);
				}
			}
		}
	}

	public void SelectCell(GemBuyListCell cell)
	{
		currentGem = cell;
		string title = string.Format(SystemTextExt.GetText(SystemText.GemBuySureMessage5), cell.VirtualGem.Name, cell.VirtualGem.StringPrice);
		// The buttons name their handlers as strings, so these must keep matching the cancelBuyGem
		// and yesBuyGem method names.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, title, new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "cancelBuyGem", isClose: true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "yesBuyGem", isClose: true, AtlasImage.button_foot_green)
		}, SystemTextExt.GetText(SystemText.GemBuySureTitle), true);
	}

	private void cancelBuyGem()
	{
		currentGem = null;
		playSE("se_cancel");
	}

	private void yesBuyGem()
	{
		// If OnBuy throws, the loading panel is skipped and the exception is dropped, but
		// currentGem is still cleared and the sound still plays.
		try
		{
			currentGem.VirtualGem.OnBuy();
			Root.AddNowLoadingPanel();
			Root.AutoNowLoading = false;
		}
		catch (System.Exception)
		{
		}
		currentGem = null;
		playSE("se_ok");
	}

	public void LegalButtonClick()
	{
		Root.AddWebPanel(GameSystem.URLType.Regal, null);
		playSE("se_ok");
	}

	private void gemCountChanged()
	{
	}

	public override void Close()
	{
		base.Close();
		GameSystem.SetEnablePausePanel();
	}
}
