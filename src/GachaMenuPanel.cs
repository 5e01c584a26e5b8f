/*
 * Gacha menu panel that lets the player spend ticket items on draws, open related shops and
 * banners, and then walks the results through an effect panel and an article list. A run property
 * ties the panel's life together: its listener pauses animals in map mode when true and, when set
 * false, drops listeners, resumes animals unless continuationPause is set, and closes the panel.
 * Update recomputes enableButtons every frame. The draw, banner and cancel handlers check that
 * flag, and startGacha also refuses while a request exists, so at most one draw request is
 * outstanding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaMenuPanel : AbstractPanel, IModel
{
	[SerializeField]
	private GachaDrawer[] gachaDrawerArray;

	private ActionPropaty<bool> run;

	private bool continuationPause;

	private GachaData gacha;

	private ItemData ticket;

	private MasterGacha selectGacha;

	protected List<ArticleData> getArticles;

	[SerializeField]
	private GameObject interiorButton;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject fightGachaButton;

	[SerializeField]
	private GameObject TradeShop3Button;

	[SerializeField]
	private GameObject WeaponRecycleButton;

	[SerializeField]
	private UIGrid tabGrip;

	private string selectedTab;

	/// <summary>
	/// Shared with the view models through EnableButton(); forced to false whenever run is missing
	/// or false.
	/// </summary>
	private ActionPropaty<bool> enableButtons = new ActionPropaty<bool>(false);

	public string GetSelectedTabName()
	{
		return this.selectedTab;
	}

	/// <summary>
	/// True when the selected ticket exists and the player owns at least the count asked for; for
	/// example, a 5-draw needs 5 of the ticket item.
	/// </summary>
	protected bool isHaveTicket
	{
		get
		{
			return this.ticket.IsExist && this.playerData.CountItem(this.ticket.Id) >= this.ticket.Count;
		}
	}

	public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null, string selectedTab = null)
	{
		this.selectedTab = selectedTab;
		this.closeDelegate = closeDelegate;
		// Whether master data holds each item record decides which buttons appear.
		MasterItem itemRecord = Master.GetItemRecord(4820u);
		if (this.interiorButton != null)
		{
			this.interiorButton.SetActive(itemRecord != null);
		}
		itemRecord = Master.GetItemRecord(4810u);
		if (this.fightGachaButton != null)
		{
			this.fightGachaButton.SetActive(itemRecord != null);
		}
		if (this.TradeShop3Button != null)
		{
			this.TradeShop3Button.SetActive(itemRecord != null);
		}
		if (this.WeaponRecycleButton != null)
		{
			this.WeaponRecycleButton.SetActive(itemRecord != null);
		}
		if (this.grid != null)
		{
			this.grid.Reposition();
		}
		if (this.tabGrip != null)
		{
			this.tabGrip.Reposition();
		}
		base.initialize();
		base.addCommonParts(string.Empty, true, true);
		TabViewModel[] componentsInChildren = base.gameObject.transform.GetComponentsInChildren<TabViewModel>(true);
		foreach (TabViewModel tabViewModel in componentsInChildren)
		{
			tabViewModel.Initialize(this);
		}
		if (!string.IsNullOrEmpty(selectedTab))
		{
			// Ends holding the last tab found, so the flag pass below runs only when at least one
			// tab exists.
			TabViewModel tabViewModel2 = null;
			foreach (TabViewModel tabViewModel3 in componentsInChildren)
			{
				tabViewModel2 = tabViewModel3;
			}
			if (tabViewModel2 != null)
			{
				// A tab is flagged on exactly when its GameObject name equals selectedTab; with no
				// match, every tab is flagged off.
				foreach (TabViewModel tabViewModel4 in componentsInChildren)
				{
					tabViewModel4.SetTabFlag(selectedTab.Equals(tabViewModel4.gameObject.name));
				}
			}
		}
		IViewModel[] componentsInChildren2 = base.gameObject.transform.GetComponentsInChildren<IViewModel>(true);
		foreach (IViewModel viewModel in componentsInChildren2)
		{
			viewModel.Initialize(this);
		}
		GachaDrawer[] array2 = this.gachaDrawerArray;
		for (int j = 0; j < array2.Length; j++)
		{
			GachaDrawer gachaDrawer = array2[j];
			gachaDrawer.Initialize(this);
		}
		if (!WorldData.IsMenu)
		{
			this.continuationPause = false;
		}
		this.run = new ActionPropaty<bool>(true);
		this.run.Add(delegate(bool v)
		{
			if (v)
			{
				WorldData.PauseAllAnimals(WorldData.PauseMode.Map);
			}
			else
			{
				// Nulling run makes later ClosePanel calls no-ops and lets Update force
				// enableButtons to false.
				this.run.RemoveAll();
				this.run = null;
				this.enableButtons.RemoveAll();
				// continuationPause is cleared in Initialize when no menu is open; while it is
				// true, map-mode animals stay paused after close.
				if (!this.continuationPause)
				{
					WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
				}
				base.Close();
			}
		});
	}

	private void setButtons()
	{
		// Non-short-circuit OR: while isEnableButtons is true the buttons stay enabled even with a
		// draw in flight; otherwise they enable only when gacha is null.
		this.enableButtons.Value = (this.isEnableButtons | this.gacha == null);
	}

	private void Update()
	{
		if (this.run != null && this.run.Value)
		{
			this.setButtons();
		}
		else
		{
			this.enableButtons.Value = false;
		}
	}

	public void ClosePanel()
	{
		if (this.run != null)
		{
			this.run.Value = false;
		}
	}

	public ActionPropaty<bool> EnableButton()
	{
		return this.enableButtons;
	}

	public void OnCancelButton()
	{
		if (!this.enableButtons.Value)
		{
			return;
		}
		base.playSE("se_cancel");
		this.ClosePanel();
	}

	public void Select1ButtonEvent(int id)
	{
		this.gachaEvent((uint)id, 1);
	}

	public void Select5ButtonEvent(int id)
	{
		this.gachaEvent((uint)id, 5);
	}

	public void Select10ButtonEvent(int id)
	{
		this.gachaEvent((uint)id, 10);
	}

	private void gachaEvent(uint id, int count)
	{
		if (!this.enableButtons.Value)
		{
			return;
		}
		this.selectGacha = Master.GetGachaRecord(id);
		if (this.selectGacha != null)
		{
			// The ticket is the gacha's item with the draw count; for example, Select10 asks for
			// ten of the record's ItemId.
			this.ticket = new ItemData(this.selectGacha.ItemId, count);
			if (this.ticket.IsExist)
			{
				int num = this.playerData.CountItem(this.ticket.Id);
				string text = string.Empty;
				// Shop id opened when tickets are short; it stays 0 for a type matching none of
				// the four branches, and then nothing opens.
				uint singleId = 0u;
				if (this.selectGacha.IsGachaTailorGold)
				{
					text = string.Format(SystemText.GoldGachaConfirm.GetText(), this.ticket.Name, num);
					singleId = 114u;
				}
				else if (this.selectGacha.IsGachaTailor)
				{
					text = string.Format(SystemText.NormalGachaConfirm.GetText(), this.ticket.Count, this.ticket.Name, num);
					singleId = 114u;
				}
				else if (this.selectGacha.IsGachaWeapon)
				{
					text = string.Format(SystemText.NormalGachaConfirm.GetText(), this.ticket.Count, this.ticket.Name, num);
					singleId = 119u;
				}
				else if (this.selectGacha.IsGachaInterior)
				{
					text = string.Format(SystemText.NormalGachaConfirm.GetText(), this.ticket.Count, this.ticket.Name, num);
					singleId = 124u;
				}
				if (this.isHaveTicket)
				{
					// The alert's buttons call methods on this GameObject by name, so renaming
					// startGachaButtonClick breaks the Yes button.
					base.Root.AddAlertPanel(AbstractRoot.AlertType.Small, text, new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam(SystemText.Yes.GetText(), base.gameObject, "startGachaButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemText.No.GetText(), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green)
					}, null, true);
				}
				else if (singleId != 0u)
				{
					// shopClosed refreshes the drawers so newly bought tickets show.
					base.Root.AddShopPanel(singleId, new AbstractPanel.CloseDelegate(this.shopClosed));
				}
			}
		}
	}

	private void startGachaButtonClick()
	{
		this.playSE("se_ok");
		this.startGacha();
	}

	protected void startGacha()
	{
		// Rechecks ownership at confirm time and refuses while a request is in flight.
		if (this.isHaveTicket && this.gacha == null)
		{
			this.gacha = new GachaData(this.ticket.Id, this.ticket.Count, this.selectGacha.Type.ToString(), new GachaData.SuccessDelegate(this.gachaSuccess), new GachaData.ErrorDelegate(this.gachaError));
			// Called at once so the buttons reflect the new request without waiting for Update.
			this.setButtons();
		}
	}

	protected void shopClosed()
	{
		this.UpdateItemInfo();
	}

	public void UpdateItemInfo()
	{
		GachaDrawer[] array = this.gachaDrawerArray;
		for (int i = 0; i < array.Length; i++)
		{
			GachaDrawer gachaDrawer = array[i];
			gachaDrawer.UpdateItemInfo();
		}
	}

	private void gachaSuccess(List<ArticleData> list)
	{
		this.gacha = null;
		// A null or empty result is handled as a communication error.
		if (list != null && list.Count > 0)
		{
			this.getArticles = list;
			this.addGachaEffectPanel();
			this.UpdateItemInfo();
			GachaPanel.GachaReciveFlag = true;
		}
		else
		{
			this.gachaError();
		}
	}

	private void addGachaEffectPanel()
	{
		base.Root.AddGachaEffectPanel(this.ticket, this.getArticles, string.Empty, new AbstractPanel.CloseDelegate(this.gachaEffectPanelClosed));
	}

	private void gachaEffectPanelClosed()
	{
		// Results show in order: the effect panel first, then this article list once it closes.
		base.Root.AddArticleListPanel(this.getArticles, SystemText.GachaItemListTitle.GetText(), SystemText.GachaItemListMessage.GetText(), null);
	}

	private void gachaError()
	{
		this.gacha = null;
		base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(), new AlertPanel.ButtonParam(SystemText.OK.GetText(), base.gameObject, "errorAlearOKButtonClick", true, AtlasImage.button_foot_green), null, true);
	}

	public void BannerButtonEvent(int id)
	{
		if (!this.enableButtons.Value)
		{
			return;
		}
		MasterGacha gachaRecord = Master.GetGachaRecord((uint)id);
		if (gachaRecord != null)
		{
			// Amber types open a trade shop keyed by the record's ItemId with Lottery1Id. Other
			// records open a web page when they have a Url, and do nothing, without a sound, when
			// they have none.
			if (gachaRecord.Type == MasterGacha.GachaType.Amber1 || gachaRecord.Type == MasterGacha.GachaType.Amber2)
			{
				base.playSE("se_ok");
				base.Root.AddTradeShopListPanel(gachaRecord.ItemId, null, new uint?(gachaRecord.Lottery1Id));
			}
			else if (!string.IsNullOrEmpty(gachaRecord.Url))
			{
				base.playSE("se_ok");
				base.Root.AddWebPanel(GameSystem.Instance.GetURLHeader(GameSystem.URLType.Regal) + gachaRecord.Url, null);
			}
		}
	}

	public void CostumeGachaButtonClick()
	{
		base.Root.AddCostumeGachaPanel();
		base.playSE("se_ok");
	}

	public void FightGachaButtonClick()
	{
		base.Root.AddFightGachaPanel();
		base.playSE("se_ok");
	}

	public void InteriorGachaButtonClick()
	{
		base.Root.AddInteriorGachaPanel();
		base.playSE("se_ok");
	}

	public void ItemToAmberButtonClick()
	{
		// Shop and recycle panels get UpdateItemInfo as their close delegate so the ticket counts
		// in the drawers refresh after trades.
		base.Root.AddItemToAmberListPanel(new AbstractPanel.CloseDelegate(this.UpdateItemInfo));
		base.playSE("se_ok");
	}

	public void TradeShop1ButtonClick()
	{
		base.Root.AddTradeShopListPanel(3200u, new AbstractPanel.CloseDelegate(this.UpdateItemInfo), null);
		base.playSE("se_ok");
	}

	public void TradeShop3ButtonClick()
	{
		base.Root.AddTradeShopListPanel(3202u, new AbstractPanel.CloseDelegate(this.UpdateItemInfo), null);
		base.playSE("se_ok");
	}

	public void WeaponRecycleButtonClick()
	{
		base.Root.AddWeaponRecycleListPanel(new AbstractPanel.CloseDelegate(this.UpdateItemInfo));
		base.playSE("se_ok");
	}
}
