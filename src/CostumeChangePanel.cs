/*
 * Dresses a HumanData: it lists equippable bag costumes and accessories plus the ones worn now,
 * previews picks on a HumanModelDrawer and switches to a hair-and-face view through
 * HairAndFaceChange. Picks are kept in tmpCostumeItemId, tmpCostumeId and a separate
 * AccessoryData; the target changes only when setCostume commits. Each frame Update removes the
 * loading panel once the model is loaded and enables the decision button only when something
 * differs. Decision may first show error or license alerts whose buttons call nosetCostume or
 * setCostume by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CostumeChangePanel : CostumeListPanel {

	/// <summary>
	/// The three sort tabs, returned through typeSortFlagArray.
	/// </summary>
	private readonly ItemSortFlags[] flagArray = new ItemSortFlags[3]
	{
		ItemSortFlags.All,
		ItemSortFlags.Costume,
		ItemSortFlags.Fitment,
	};
	[SerializeField] private HairAndFaceChange hairAndFaceChange;
	[SerializeField] private HumanModelDrawer modelDrawer;
	[SerializeField] private UIButton changeButton;
	[SerializeField] private UILabel changeButtonLabel;
	private HumanData target;
	private string modelMotionName;
	// 着せ替えるコスチュームアイテムIDを所持
	private uint tmpCostumeItemId;
	/// <summary>
	/// Costume ID derived from tmpCostumeItemId by getCostumeId and used for the preview.
	/// </summary>
	private uint tmpCostumeId;
	/// <summary>
	/// Last costume ID handed to the loader, null before the first load; a panel switch skips the
	/// reload when the ID is unchanged.
	/// </summary>
	private uint? oldCosId;
	/// <summary>
	/// Picks edit this object; isChanged and setCostume compare it with the target's accessories.
	/// </summary>
	private AccessoryData accessory;

	public UIButton DecisionButton;

	//--------大枠で使用されているメソッド-------------------

	public bool CanButtonClick()
	{
		// Blocked while loading, while buttons are disabled or while HairAndFaceChange shows its
		// confirm panel.
		return !isNowLoading && isEnableButtons && !hairAndFaceChange.IsConfirmPanel;
	}

	private void Update()
	{
		if (modelDrawer != null && modelDrawer.IsLoadedModel)
		{
			removeNowLoadingPanel();
		}

		refleshDecisionButton();
	}

	private void OnDestroy()
	{
		// Same guard as Initialize, which registers the button event only when both references are
		// set.
		if (!UnityUtility.AnyNull(changeButton, changeButtonLabel))
		{
			NGUIUtility.SetButtonEvent(changeButton, null);
		}
	}
	//--------Initializeで使用されているメソッド-------------------

	public void Initialize(HumanData target, CloseDelegate closeDelegate = null)
	{
		// With a missing button reference the method returns at once and the panel stays
		// uninitialized.
		if (UnityUtility.AnyNull(changeButton, changeButtonLabel)) return;

		this.target = target;
		// A new AccessoryData built from the target's; selections edit it instead of the target.
		this.accessory = new AccessoryData(target.Accessory);
		
		var local = HairAndFaceChange.ChangePanelType.Costume;
		this.tmpCostumeItemId = this.target.CurrentCostumeItemId;
		this.tmpCostumeId = getCostumeId(this.target, this.tmpCostumeItemId, local);
		Initialize(makeCostumeList(this.target), SystemTextExt.GetText(SystemText.CostumeChangeTitle), null, closeDelegate);
		hairAndFaceChange.Initialize(this, this.target, this.tmpCostumeId);
		hairAndFaceChange.ChangeListPanel(local, this.tmpCostumeId);
		changeLabel(local);

		// Babies get no costume/face switch button.
		if (!target.IsBaby)
		{
			NGUIUtility.SetButtonEvent
			(
				changeButton,
				() =>
				{
					if (CanButtonClick())
					{
						// Switches to the other view and loads the costume ID of that view:
						// costume view, or room costume for the face view.
						var updateChaneMode = hairAndFaceChange.IsCostumePanel ? HairAndFaceChange.ChangePanelType.Face : HairAndFaceChange.ChangePanelType.Costume;
						var cosId = getCostumeId(this.target, this.tmpCostumeItemId, updateChaneMode);
						loadModel
						(
							cosId,
							() =>
							{
								// Unity's destroyed-object check: if the panel was destroyed
								// before loading ended, the list is not switched.
								if (this == null) return;

								hairAndFaceChange.ChangeListPanel(updateChaneMode, cosId);
							},
							true
						);
						changeLabel(updateChaneMode);
						GameSystem.Instance.AudioManager.PlaySE("se_ok");
					}
				}
			);
		}
		else
		{
			changeButton.gameObject.SetActive(false);
		}
		
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemSelectListNoCell));
		// panelChange false always loads and, for non-babies, picks a new pose.
		loadModel(tmpCostumeId, null, false);
	}

	/// <summary>
	/// Costumes need IsCanEquipCostume; for the player that is enough, for others the costume
	/// record must exist with Licence Unknown. Accessories use IsCanEquipAccessory; all other items
	/// fail.
	/// </summary>
	private bool isCanEquip(HumanData target, ItemData item)
	{
		if (item.IsCostume)
		{
			if (target.IsCanEquipCostume(item.Id))
			{
				if (target == WorldData.PlayerData) return true;

				var costume = CostumeData.GetItemCostume(item.Item, target.Sex);
				return costume != null && costume.Licence == HumanData.Group.Unknown;
			}
		}
		else if (item.IsAccessory)
		{
			return target.IsCanEquipAccessory(item.Id);
		}
		return false;
	}

	private List<ItemData> makeCostumeList(HumanData target)
	{
		var result = playerData.FindBagItemList(f => (f.IsCostume || f.IsAccessory) && isCanEquip(target, f));

		ItemData currentItem = new ItemData(target.CurrentCostumeItemId, 1);
		// 装備中のデータはアイテムIDを持っているためいつも同じコスチュームIDを着せているわけではないので、アイテムIDで判断する。
		if (UiUtility.Item.PlayerProperty(target, currentItem))
		{
			// Worn items are added through addItemList when PlayerProperty holds, so they appear
			// even if not in the bag.
			addItemList(result, currentItem.Id, currentItem.Count);
		}

		foreach (var type in AccessoryTypeExt.Types)
		{
			currentItem = new ItemData(target.GetCurrentAccessory(type), 1);
			if (UiUtility.Item.PlayerProperty(target, currentItem))
			{
				addItemList(result, currentItem.Id, currentItem.Count);
			}
		}
		// Sorted by ascending item ID.
		result.Sort((x, y) => (int)(x.Id - y.Id));
		return result;
	}

	protected override List<ItemData> getItemList()
	{
		var result = new List<ItemData>();

		result.AddRange(base.getItemList());

		return result;
	}

	//--------Initializeから------大枠で使用されているメソッド------------

	private void changeLabel(HairAndFaceChange.ChangePanelType hairChaneMode)
	{
		if (hairChaneMode == HairAndFaceChange.ChangePanelType.Costume)
		{
			setHeaderTitle(SystemTextExt.GetText(SystemText.CostumeChangeTitle));
			changeButtonLabel.text = SystemTextExt.GetText(SystemText.HairAndFaceChange);
		}
		else
		{
			setHeaderTitle(SystemTextExt.GetText(SystemText.HairAndFaceChange));
			changeButtonLabel.text = SystemTextExt.GetText(SystemText.ChangeCostumes);
		}
	}

	//--------CostumeListPanelP_PartsChangeListCellから呼ばれているメソッド-------------------

	public void SetHeaderTitle(string text)
	{
		setHeaderTitle(text);
	}

	/// <summary>
	/// Costume view uses GetViewCostumeId, other views GetRoomCostumeId; a result of 0 falls back
	/// to DefaultCostumeId. Example: room costume 0 gives DefaultCostumeId.
	/// </summary>
	private uint getCostumeId(HumanData target, uint cosItemId, HairAndFaceChange.ChangePanelType hairChaneMode)
	{
		uint id = 0u;
		if (hairChaneMode == HairAndFaceChange.ChangePanelType.Costume)
		{
			id = target.GetViewCostumeId(CostumeData.AutoChangeType.None, cosItemId);
		}
		else
		{
			id = id = target.GetRoomCostumeId(cosItemId);
		}

		if (id != 0u)
		{
			return id;
		}

		return target.DefaultCostumeId;
	}


	//--------Update,decisionから--------------------------------
	private void loadModel(uint cosId, Action act, bool panelChange)
	{
		// Loads when there is no previous ID, the ID changed or this is not a panel switch. A
		// panel switch with the same ID skips loading and runs act at once; with no drawer,
		// oldCosId is still set but act never runs.
		if (!oldCosId.HasValue || oldCosId.Value != cosId || !panelChange)
		{
			oldCosId = cosId;
			if (modelDrawer != null)
			{
				setEnabledModel(false);
				addNowLoadingPanel();
				modelDrawer.Initialize(getAppearanceData(), cosId, accessory, target.Profile.GetFaceBaseType, target.Profile.GetFacePartsType, delegate (AnimalModelDrawer amd)
				{
					// A normal load of a non-baby plays a new pose and remembers its name;
					// panel-switch loads replay the remembered pose.
					if (amd != null && target != null && !target.IsBaby && !panelChange)
					{
						modelMotionName = amd.PlayGachaPoseMotion();
					}
					else if (!string.IsNullOrEmpty(this.modelMotionName))
					{
						amd.PlayGachaPoseMotion(modelMotionName);
					}

					UpdateFacePartsTexture();

					this.setEnabledModel(true);

					if (act != null)
					{
						act();
					}
				});
			}
		}
		else
		{
			if (panelChange)
			{
				if (act != null)
				{
					act();
				}
				return;
			}
		}
	}

	public void AddNowLoadingPanel()
	{
		addNowLoadingPanel();
	}

	/// <summary>
	/// Sets the drawer component's enabled flag directly.
	/// </summary>
	private void setEnabledModel(bool enabled)
	{
		if (modelDrawer != null)
		{
			modelDrawer.enabled = enabled;
		}
	}

	private AppearanceData getAppearanceData()
	{
		// Prefers the appearance being edited in HairAndFaceChange and falls back to the target's.
		AppearanceData data = hairAndFaceChange != null ? hairAndFaceChange.GetAppearanceData() : null;
		return data != null ? data : target.Appearance;
	}

	private void loadAccessory()
	{
		// Accessories are placed on the record of the previewed costume; Update removes the
		// loading panel after loading.
		MasterCostume cos = modelDrawer != null ? Master.GetCostumeRecord(tmpCostumeId) : null;
		if (cos != null)
		{
			addNowLoadingPanel();
			modelDrawer.LoadAccessoryModel(cos, accessory);
		}
	}

	private HumanData.Expression getExpression()
    {
		return hairAndFaceChange != null ? hairAndFaceChange.GetExpression() : HumanData.Expression.Normal;
	}

	public void UpdateFacePartsTexture()
	{
		if(modelDrawer != null && modelDrawer.HumanModel != null)
        {
			addNowLoadingPanel();

			// Face parts type by age first, then sex: baby, child male/female, adult male/female.
			ProfileData.FacePartsType type;
			if (target.IsBaby)
			{
				type = ProfileData.FacePartsType.Baby;
			}
			else if (target.IsChild)
			{
				type = target.IsMale ? ProfileData.FacePartsType.ChildMale : ProfileData.FacePartsType.ChildFemale;
			}
			else
			{
				type = target.IsMale ? ProfileData.FacePartsType.AdultMale : ProfileData.FacePartsType.AdultFemale;
			}

			modelDrawer.HumanModel.SetFacePartsTexture(getAppearanceData(), type, getExpression(), getExpression(), getExpression());
		}
	}

	//--------ItemListPanelから呼ばれているメソッド-------------------

	public override void SelectCell(ItemListCell selectCell)
	{
		base.SelectCell(selectCell);

		ItemData item = selectCell.Item;
		if (item.IsExist)
		{
			// Clicking an item already picked gives 0, which removes it. Example: with
			// tmpCostumeItemId 120, clicking item 120 sets 0 and getCostumeId falls back to the
			// default costume.
			uint id = IsSelected(item) ? 0u : item.Id;
			if (item.IsCostume)
			{
				tmpCostumeItemId = id;
				tmpCostumeId = getCostumeId(target, tmpCostumeItemId, HairAndFaceChange.ChangePanelType.Costume);
				// A costume reloads the whole model; an accessory reloads only accessories.
				loadModel(tmpCostumeId, null, false);
			}
			else if (item.IsAccessory)
			{
				AccessoryType aType = item.GetAccessoryType();
				accessory.SetEquip(aType, id);
				loadAccessory();
			}

			RefleshCellList();
		}
	}

	public override bool IsSelected(ItemData item)
	{
		return
		(
			!item.IsExist ||
			(item.IsCostume && item.Id == tmpCostumeItemId) ||
			(item.IsAccessory && item.Id == accessory.GetCurrentEquip(item.GetAccessoryType()))
		);
	}

	//--------決定-------------------
	private bool isChangedCostume
	{
		get
		{
			return target.CurrentCostumeItemId != tmpCostumeItemId;
		}
	}

	private bool isChanged
	{
		get
		{
			// Changed if the costume item, any accessory type or the hair-and-face edits differ
			// from the target.
			if (isChangedCostume) return true;

			foreach (var type in AccessoryTypeExt.Types)
			{
				var dbId = accessory.GetCurrentEquip(type);
				if (target.GetCurrentAccessory(type) != dbId)
				{
					return true;
				}
			}

			return hairAndFaceChange.IsChange();
		}
	}

	private void refleshDecisionButton()
	{
		if (DecisionButton != null)
		{
			DecisionButton.isEnabled = isChanged;
		}
	}

	/// <summary>
	/// Called by name from the alert's Back/No button; closes the alert and shows the model again.
	/// </summary>
	private void nosetCostume()
	{
		base.alertCloseButtonClick();

		// モデル復活
		setEnabledModel(true);
	}

	/// <summary>
	/// Called directly or by name from the alert's Yes button; the costume and accessory changes
	/// are applied inside the hair-and-face decision callback.
	/// </summary>
	private void setCostume()
	{
		alertOKButtonClick();
		hairAndFaceChange.Decision(delegate
		{
			// Read before the target is changed, since isChanged compares against the target.
			bool isSave = isChanged;

			var cosItemId = tmpCostumeItemId;
			if (target.SetCostume(WorldData.PlayerData, cosItemId))
			{
				// The give flag is set only when SetCostume reports success.
				UiUtility.Item.GiveFlag(target, cosItemId, true);
			}

			foreach (var type in AccessoryTypeExt.Types)
			{
				var dbId = accessory.GetCurrentEquip(type);
				// Only accessory types that differ are set, each flagged when SetAccessory
				// succeeds.
				if (target.GetCurrentAccessory(type) != dbId
					&& target.SetAccessory(playerData, type, dbId, false))
				{
					UiUtility.Item.GiveFlag(target, dbId, true);
				}
			}

			// A human on screen reloads its live model and hand item.
			if (target.IsView)
			{
				target.HumanObject.UpdateHandItem();
				target.HumanObject.ReloadModel();
			}

			if (isSave)
            {
				// Saves only when something changed; the panel closes either way.
				WorldData.SetDisableSimleSavePC();
				WorldData.SavePC(false, true);
			}
			
			Close();
		});
	}

	public void DecisionButtonClick()
	{
		playSE("se_ok");

		setEnabledModel(false);

		// 警告あるかすでにはいてるよみたいなものがあれば[No]で戻したいし、[Yes]ですすめたい。
		var cosItemId = tmpCostumeItemId;
		// An unchanged costume skips both checks and commits directly.
		if (target.CurrentCostumeItemId != cosItemId)
		{
			string msg = target.CheckCostumeError(cosItemId);
			// An error shows a Back-only alert and stops here.
			if (!string.IsNullOrEmpty(msg))
			{
				Root.AddAlertPanel
				(
					AbstractRoot.AlertType.Normal,
					msg,
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), base.gameObject, "nosetCostume", true, AtlasImage.button_foot_green),
					(string)null,
					true
				);
				return;
			}

			ItemData item = new ItemData(cosItemId, 1);
			var costume = CostumeData.GetItemCostume(item.Item, target.Sex);
			// A license-restricted costume asks Yes/No before committing.
			if (costume != null && costume.Licence != HumanData.Group.Unknown)
			{
				msg = string.Format(SystemTextExt.GetText(SystemText.CostumeLicenseWarning), item.Name);
				Root.AddAlertPanel
				(
					AbstractRoot.AlertType.Normal,
					msg,
					new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "nosetCostume", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "setCostume", true, AtlasImage.button_foot_green)
					},
					(string)null,
					true
				);
			}
			else
			{
				setCostume();
			}
		}
		else
		{
			setCostume();
		}
	}

	protected override void alertCloseButtonClick()
	{
		// Shows the model again after an alert closes.
		base.alertCloseButtonClick();

		// モデル復活
		setEnabledModel(true);
	}

	protected override ItemSortFlags[] typeSortFlagArray
	{
		get { return flagArray; }
	}
}
