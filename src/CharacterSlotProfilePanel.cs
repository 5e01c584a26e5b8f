/// <summary>
/// Shows one character slot's saved look, profile and weapon, and lets the player change
/// personality, hair style, hair color, costume, four accessory types, enchantments and weapon
/// through sub-panels. Initialize stores the slot and mode, builds the header, starts the model
/// load, fills the info drawers and switches the per-mode object groups on or off. Most change
/// buttons play a sound, hide the model and open a sub-panel, or open the premium prompt for
/// non-premium players; personality and weapon changes skip that check. The sub-panel callbacks
/// write the choice into WorldData.SaveData, save, then reload the model or refresh a drawer and
/// show the model again.
/// </summary>
[UnityEngine.RequireComponent(typeof(WeaponInfoDrawer))]
[UnityEngine.RequireComponent(typeof(HumanModelDrawer))]
[UnityEngine.RequireComponent(typeof(CharacterSlotInfoDrawer))]
public class CharacterSlotProfilePanel : AbstractPanel
{
	/// <summary>
	/// Chooses which of the three object groups Initialize activates; a panel that is never
	/// initialized stays Normal.
	/// </summary>
	public enum Modes
	{
		Normal,
		Customize,
		LimitedEvent,
	}

	private Modes mode = Modes.Normal;
	private bool isNormal { get { return mode == Modes.Normal; } }
	private bool isCustomize { get { return mode == Modes.Customize; } }
	private bool isLimitedEvent { get { return mode == Modes.LimitedEvent; } }

	/// <summary>
	/// Each array's objects are active only when the mode matches; null entries are skipped.
	/// </summary>
	public UnityEngine.GameObject[] NormalObjects;
	public UnityEngine.GameObject[] CustomizeObjects;
	public UnityEngine.GameObject[] LimitedEventObjects;
	public UILabel MessageLabel = null;
	public UnityEngine.GameObject MessageObject = null;
	private int slotNo = 0;
	private SaveInfo.SlotPC slotPC = null;
	/// <summary>
	/// Looked up on each access and may be null, so callers check it before use.
	/// </summary>
	private HumanData wrapHumanData { get { return WorldData.SaveData.GetSlotWrapHuman(slotNo); } }

	/// <summary>
	/// Fetched once from this GameObject and cached; the RequireComponent attributes above make
	/// Unity add these components.
	/// </summary>
	private CharacterSlotInfoDrawer infoDrawer { get { if (_infoDrawer == null) { _infoDrawer = GetComponent<CharacterSlotInfoDrawer>(); } return _infoDrawer; } }
	private CharacterSlotInfoDrawer _infoDrawer = null;
	private WeaponInfoDrawer weaponInfoDrawer { get { if (_weaponInfoDrawer == null) { _weaponInfoDrawer = GetComponent<WeaponInfoDrawer>(); } return _weaponInfoDrawer; } }
	private WeaponInfoDrawer _weaponInfoDrawer = null;

	/// <summary>
	/// The slot, slot number and mode are stored before reloadModel and RefleshInfoDrawer run,
	/// because both read them.
	/// </summary>
	public void Initialize(Modes mode, SaveInfo.SlotPC slotPC, int slotNo, string message = null, DecisionDelegate decisionDelegate = null, CloseDelegate closeDelegate = null)
	{
		this.decisionDelegate = decisionDelegate;
		this.closeDelegate = closeDelegate;
		this.slotPC = slotPC;
		this.slotNo = slotNo;
		this.mode = mode;

		base.initialize();

		addCommonParts(SystemTextExt.GetText(SystemText.CharacterSlot), true, true);

		// Hides the model and shows a loading panel; modelLoaded shows the model again when
		// loading ends.
		reloadModel();

		RefleshInfoDrawer();

		if (MessageLabel != null)
			MessageLabel.text = message;
		
		// Only a null message hides the message box; an empty string still shows it with no text.
		if (MessageObject != null)
			MessageObject.SetActive(message != null);

		foreach (var v in NormalObjects)
		{
			if (v == null) continue;
			v.SetActive(isNormal);
		}

		foreach (var v in CustomizeObjects)
		{
			if (v == null) continue;
			v.SetActive(isCustomize);
		}

		foreach (var v in LimitedEventObjects)
		{
			if (v == null) continue;
			v.SetActive(isLimitedEvent);
		}

		// The decision button is offered only when a caller supplied a decision callback.
		if (DecisionButton != null)
			DecisionButton.gameObject.SetActive(decisionDelegate != null);
	}

	/// <summary>
	/// The slot info drawer gets the saved slot, and the weapon drawer gets the wrapped human's
	/// weapon, or WeaponData.None when the slot has no human.
	/// </summary>
	public void RefleshInfoDrawer()
	{
		if (infoDrawer != null)
			infoDrawer.Initialize(slotPC);

		if (weaponInfoDrawer != null)
		{
			WeaponData weapon;
			HumanData human = WorldData.SaveData.GetSlotWrapHuman(slotNo);
			if (human != null) { weapon = human.Weapon; }
			else { weapon = WeaponData.None; }
			weaponInfoDrawer.Initialize(weapon);
		}
	}
	
	/// <summary>
	/// Shows the model again after an alert closes.
	/// </summary>
	protected override void alertCloseButtonClick()
	{
		base.alertCloseButtonClick();

		setEnabledModel(true);
	}

	/// <summary>
	/// Close callback of the premium prompt; shows the model hidden by the button that opened it.
	/// </summary>
	private void premiumPanelClosed()
	{
		setEnabledModel(true);
	}

	#region モデル
	private HumanModelDrawer modelDrawer { get { if (_modelDrawer == null) { _modelDrawer = GetComponent<HumanModelDrawer>(); } return _modelDrawer; } }
	private HumanModelDrawer _modelDrawer = null;

	/// <summary>
	/// Builds the model from the slot's appearance, costume ID, accessories and face types;
	/// modelLoaded runs when it is ready.
	/// </summary>
	private void loadModel()
	{
		if (modelDrawer != null)
			modelDrawer.Initialize(slotPC.Appearance, costumeId, accessory, slotPC.Prof.GetFaceBaseType, slotPC.Prof.GetFacePartsType, modelLoaded);
	}

	/// <summary>
	/// The drawer argument is not used; the model is shown and the loading panel removed.
	/// </summary>
	void modelLoaded(AnimalModelDrawer amd)
	{
		setEnabledModel(true);
		removeNowLoadingPanel();
	}

	/// <summary>
	/// Order: hide, start loading, add the loading panel, then refresh the costume text so it
	/// matches the new model.
	/// </summary>
	private void reloadModel()
	{
		setEnabledModel(false);
		loadModel();

		addNowLoadingPanel();
		
		if (infoDrawer != null)
			infoDrawer.RefleshCostumeInfo();
	}

	private void setEnabledModel(bool enabled)
	{
		if (modelDrawer != null)
			modelDrawer.SetEnabled(enabled);
	}

	#endregion

	#region 決定
	public UIButton DecisionButton = null;
	/// <summary>
	/// Receives the slot number of this panel when the player confirms.
	/// </summary>
	public delegate void DecisionDelegate(int slotNo);
	private DecisionDelegate decisionDelegate = null;

	/// <summary>
	/// The callback is cleared after one call, so a repeated click cannot fire it twice; the panel
	/// closes even with no callback.
	/// </summary>
	public void DecisionButtonClick()
	{
		playSE("se_ok");

		if (decisionDelegate != null)
		{
			decisionDelegate(slotNo);
			decisionDelegate = null;
		}

		Close();
	}
	#endregion


	#region 性格
	public void PersonalityChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		// 性格
		var item = Master.Item.Find((f) => { return f.Type == ItemType.Personality; });
		Root.AddPersonalityChangePanel(item, playerData, slotNo, personalityChangeFinished);
	}

	/// <summary>
	/// Shows the model again and refreshes the drawers so the new personality appears.
	/// </summary>
	private void personalityChangeFinished()
	{
		setEnabledModel(true);
		RefleshInfoDrawer();
	}
	#endregion

	#region ヘア
	public void HairStyleChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			Root.AddHairChangePanel(playerData, null, slotNo, hairChangeFinished);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	/// <summary>
	/// Reloads without hiding or adding a loading panel; the model stays hidden from the button
	/// handler until modelLoaded shows it.
	/// </summary>
	private void hairChangeFinished()
	{
		loadModel();
	}

	public void HairColorChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			// ItemData.None is passed as the current pick; selectHairColorClosed runs when the
			// picker closes.
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.HairColor, slotPC, ItemData.None, selectedHairColor, selectHairColorClosed);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	/// <summary>
	/// Applies only an existing dye whose EffectValue differs from the current custom color: one
	/// dye is used up, the color stored, the save written and the model reloaded. Example: color 3
	/// with a dye of EffectValue 3 uses nothing and only shows the model.
	/// </summary>
	void selectedHairColor(ItemData item)
	{
		if (item.IsExist && item.IsDye && slotPC.Appearance.CustomHairColor != (int)item.EffectValue)
		{
			playerData.AddItem(item.Id, -1, false);

			WorldData.SaveData.SetSlotHairColor(slotNo, (int)item.EffectValue);

			WorldData.SavePC(false, true);

			reloadModel();
		}
		else
		{
			setEnabledModel(true);
		}
	}

	/// <summary>
	/// Shows the model only if the drawer reports it loaded; otherwise modelLoaded shows it when
	/// the reload ends.
	/// </summary>
	private void selectHairColorClosed()
	{
		if (modelDrawer.IsLoadedModel)
			setEnabledModel(true);
	}

	#endregion

	#region 衣装

	/// <summary>
	/// Read from the slot on each access; costume looks up the master record for that ID.
	/// </summary>
	private uint costumeId { get { return slotPC.CostumeId; } }
	private MasterCostume costume { get { return Master.GetCostumeRecord(costumeId); } }

	public void CostumeChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			// The slot's current costume item is passed as the initial pick.
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Costume, slotPC, new ItemData(slotPC.CostumeItemId, 1), selectedCostume);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	/// <summary>
	/// Same item: only shows the model. Other item: an owned costume is used up and stored, a
	/// non-existing item clears the costume to 0, and the save and reload run in both cases.
	/// Example: slot item 500, an unowned 600 picked: the costume stays 500, yet it saves and
	/// reloads.
	/// </summary>
	void selectedCostume(ItemData item)
	{
		if (slotPC.CostumeItemId != item.Id)
		{
			if (item.IsExist)
            {
				if (item.IsCostume && playerData.IsHaveItem(item.Id))
				{
					playerData.AddItem(item.Id, -1, false);

					WorldData.SaveData.SetSlotCostume(slotNo, item.Id);
				}
            }
			else
            {
				WorldData.SaveData.SetSlotCostume(slotNo, 0);
            }

			WorldData.SavePC(false, true);

			reloadModel();
		}
		else
		{
			setEnabledModel(true);
		}
	}
	#endregion

	#region アクセサリ

	private AccessoryData accessory { get { return slotPC.Accessory; } }

	/// <summary>
	/// Item IDs equipped per accessory type, passed as the initial pick of each accessory picker.
	/// </summary>
	private uint currentGlass { get { return slotPC.Accessory.GetCurrentEquip(AccessoryType.Glass); } }
	private uint currentShoulder { get { return slotPC.Accessory.GetCurrentEquip(AccessoryType.Shoulder); } }
	private uint currentHead { get { return slotPC.Accessory.GetCurrentEquip(AccessoryType.Head); } }
	private uint currentHip { get { return slotPC.Accessory.GetCurrentEquip(AccessoryType.Hip); } }
	

	/// <summary>
	/// Reloads only the accessories on the current costume's record, not the whole model, then
	/// refreshes the accessory text.
	/// </summary>
	private void reloadAccessoryModel()
	{
		if (modelDrawer != null)
			modelDrawer.LoadAccessoryModel(costume, accessory);

		if (infoDrawer != null)
			infoDrawer.RefleshAccessoryInfo();
	}

	/// <summary>
	/// The four accessory handlers differ only in picker mode, current ID and callback.
	/// </summary>
	public void GlassChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Glass, slotPC, new ItemData(currentGlass, 1), selectedGlass);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	void selectedGlass(ItemData item)
	{
		selectedAccessory(AccessoryType.Glass, item);
	}

	public void ShoulderChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Shoulder, slotPC, new ItemData(currentShoulder, 1), selectedShoulder);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	void selectedShoulder(ItemData item)
	{
		selectedAccessory(AccessoryType.Shoulder, item);
	}

	public void HeadChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Head, slotPC, new ItemData(currentHead, 1), selectedHead);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	void selectedHead(ItemData item)
	{
		selectedAccessory(AccessoryType.Head, item);
	}

	public void HipChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
		{
			Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Hip, slotPC, new ItemData(currentHip, 1), selectedHip);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	void selectedHip(ItemData item)
	{
		selectedAccessory(AccessoryType.Hip, item);
	}

	/// <summary>
	/// Like selectedCostume without the costume-type check: an owned item is used up and equipped,
	/// a non-existing item unequips with 0. The model is shown again in every case.
	/// </summary>
	void selectedAccessory(AccessoryType aType, ItemData item)
	{
		if (slotPC.Accessory.GetCurrentEquip(aType) != item.Id)
		{
			if (item.IsExist)
			{
				if (playerData.IsHaveItem(item.Id))
				{
					playerData.AddItem(item.Id, -1, false);

					WorldData.SaveData.SetSlotAccessory(slotNo, aType, item.Id);
				}
			}
			else
			{
				WorldData.SaveData.SetSlotAccessory(slotNo, aType, 0);
			}

			WorldData.SavePC(false, true);

			reloadAccessoryModel();
		}

		setEnabledModel(true);
	}
	#endregion

	#region エンチャント
	public void EnchantChangeButtonClick()
	{
		playSE("se_ok");
		setEnabledModel(false);

		if (PremiumData.IsPremium)
        {
			Root.AddEnchantChangeListPanel(null, slotNo, enchantChangeFinished);
		}
		else
		{
			Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
		}
	}

	void enchantChangeFinished()
	{
		slotPC.SetEnchant(slotPC.Enchant);

		// Only the enchantment section of the drawer is refreshed.
		if (infoDrawer != null)
			infoDrawer.RefleshEnchantInfo();

		setEnabledModel(true);
	}
	#endregion

	#region 武器
	/// <summary>
	/// Does nothing when the slot has no wrapped human; the model is hidden after the list panel is
	/// added.
	/// </summary>
	public void WeaponSelectButtonClick()
	{
		var human = wrapHumanData;
		if (human != null)
		{
			playSE("se_ok");

			Root.AddCharacterSlotWeaponChangeListPanel(slotPC, human.Weapon, weaponSelected, weaponChangeClosed);

			setEnabledModel(false);
		}
	}

	void weaponSelected(uint weaponId)
	{
		var human = wrapHumanData;
		if (human != null)
		{
			// 武器入れ替え
			WeaponData wp = User.Weapon == null ? WeaponData.None : User.Weapon.Find(p => p.WeaponId == weaponId);
			if (wp.IsExist)
			{
				// A clone of the owned weapon replaces every weapon the slot human holds.
				WeaponData newWp = WeaponData.Clone(wp);
				human.RemoveWeaponAll();
				human.AddWeapon(newWp);
			}
		}

		// Runs even when nothing was swapped.
		RefleshInfoDrawer();
	}

	private void weaponChangeClosed()
	{
		setEnabledModel(true);
	}
	#endregion
}
