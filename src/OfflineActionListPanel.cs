/*
 * Shop panel that lists offline actions the player can buy and runs the purchase. Opening it
 * pauses all animals and builds one cell per entry, skipping weapons and skills the player already
 * owns. A cell click opens a confirmation panel, and confirming sends a bonus request. On success
 * the cost is deducted locally and a save starts. A successful save closes the panel and reopens
 * the list so it is rebuilt from the new state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineActionListPanel : AbstractListPanel
{
	protected override void setPanelEnabled(bool enabled)
	{
		base.setPanelEnabled(enabled);
		// Returning to the top each time the panel is re-enabled.
		if (enabled && this.ScrollView != null)
		{
			this.ScrollView.ResetPosition();
		}
	}

	public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		this.addCommonParts(SystemText.Shop6.GetText(), true, true);
		base.initialize();
		if (this.MoneyLabel != null)
		{
			this.MoneyLabel.text = string.Format(SystemText.HaveMoneyFormat.GetText(), this.playerData.Money);
		}
		// Paired with the resume in Close, so every path that closes the panel unpauses the
		// animals.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		this.createCellList();
		if (this.playerData.IsCompletedQuest(99U, false))
		{
			this.Root.AddShopGuidePanel(MasterLocalNotice.CategoryType.Shop6);
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}

	protected void errorAlertCloseButtonClick()
	{
		this.playSE("se_cancel");
		this.Close();
	}

	protected override void createCellList()
	{
		List<OfflineData.OfflineInfo> listALL = OfflineData.ListALL;
		if (listALL != null && listALL.Count > 0)
		{
			// Sorts the shared list in place by ascending ID, e.g. IDs 5 and 3 give 5 - 3 = 2, so
			// 3 comes first.
			listALL.Sort((OfflineData.OfflineInfo x, OfflineData.OfflineInfo y) => (int)(x.ID - y.ID));
			foreach (OfflineData.OfflineInfo offlineInfo in listALL)
			{
				// Only weapons and skills are filtered by ownership; any other kind is always
				// listed.
				if ((offlineInfo.Kind != ArticleType.Weapon || !this.playerData.IsHaveWeapon(offlineInfo.ItemId)) && (offlineInfo.Kind != ArticleType.Skill || !this.playerData.IsHaveSkill(offlineInfo.ItemId)))
				{
					GameObject x2 = this.createCell();
					if (x2 != null)
					{
						OfflineActionListCell component = x2.GetComponent<OfflineActionListCell>();
						if (component != null)
						{
							component.Initialize(this, offlineInfo);
						}
					}
				}
			}
		}
	}

	public void SelectCell(OfflineActionListCell cell)
	{
		// At most one confirmation panel is opened through this panel.
		if (this.confirmPanel == null)
		{
			OfflineData.OfflineInfo info = cell.Info;
			if (info != null)
			{
				this.confirmPanel = this.Root.AddOfflineActionConfirmPanel(info, new OfflineActionConfirmPanel.DecisionDelegate(this.startBonusRequest));
				this.playSE("se_winopen");
			}
		}
	}

	/// <summary>
	/// The panel stays disabled while the request is pending; the chosen entry is kept so the
	/// success callback knows what to charge.
	/// </summary>
	public void startBonusRequest(OfflineData.OfflineInfo info)
	{
		this.currentInfo = info;
		base.PanelEnabled = false;
		HttpRequest.SuccessDelegate success = new HttpRequest.SuccessDelegate(this.successBonusRequest);
		HttpRequest.ErrorDelegate error = new HttpRequest.ErrorDelegate(this.errorBonusRequest);
		BonusRequest obj = new BonusRequest(info.ID, this.currentInfo.GetFinishedTime, success, error);
		this.playSE("se_ok");
	}

	private void successBonusRequest(HttpRequest req)
	{
		OfflineData.OfflineInfo offlineInfo = this.currentInfo;
		if (offlineInfo != null)
		{
			// Costs are taken by adding negative amounts of gold and of each material that exists.
			this.playerData.AddMoney(-offlineInfo.Gold);
			if (offlineInfo.MaterialItem1.IsExist)
			{
				this.playerData.AddItem(offlineInfo.MaterialItem1.Id, -offlineInfo.MaterialItem1.Count, false);
			}
			if (offlineInfo.MaterialItem2.IsExist)
			{
				this.playerData.AddItem(offlineInfo.MaterialItem2.Id, -offlineInfo.MaterialItem2.Count, false);
			}
			if (this.playerData.IsView)
			{
				this.playerData.HumanObject.UpdateHandItem();
			}
			WorldData.CleanOfflineCache();
			ValbenixKPI.SendOrderCaravan(offlineInfo.ID);
			NotificateData.AddFinishCaravan(offlineInfo.Minutes);
			this.startServerSave();
		}
	}

	private void errorBonusRequest(HttpRequest req)
	{
		this.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.OfflineActionError.GetText(), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), base.gameObject, "errorAlertCloseButtonClick", true, AtlasImage.button_foot_green)
		}, null, true);
	}

	private void startServerSave()
	{
		base.PanelEnabled = false;
		GameSystem.Instance.StartSaveProc(new GameSystem.SaveSuccessCB(this.cbSaveOk), new GameSystem.SaveErrorCB(this.cbSaveNg), true, true);
	}

	private void cbSaveOk()
	{
		// Reopening rebuilds the cells, so an item that was just bought is filtered out.
		this.Close();
		this.Root.OpenOfflineActionList(false);
	}

	private void cbSaveNg()
	{
		this.Close();
	}

	public UILabel MoneyLabel;

	private GameObject confirmPanel;

	private OfflineData.OfflineInfo currentInfo;
}
