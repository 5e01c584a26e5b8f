/*
 * Fills a profile panel for one animal or human from its AnimalData. Initialize stores the data,
 * looks up the human profile, fills the labels through initializeProfile, starts the model drawer
 * and refreshes the weapon, skill, costume, accessory and enchant drawers. A now-loading panel is
 * added before the model loads and is removed in modelLoaded, the callback handed to the model
 * drawer. When no profile pause is active, opening the panel pauses all animals in Profile mode,
 * and Close resumes them only if this panel started that pause. Weapon change, skill set, family
 * tree and customize callbacks lead back into the reflesh methods or initializeProfile.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class ProfilePanel : AbstractPanel
{
    /// <summary>
    /// When a caller sets this, the family tree button runs it once, clears it and closes the panel
    /// instead of opening a family tree panel.
    /// </summary>
    public delegate void FamilyTreeDelegate();

    /// <summary>
    /// Reads through the profile found in Initialize and gives null while no profile is set, as for
    /// data that is not human.
    /// </summary>
    public HumanData LifeData
    {
        get
        {
            if (profile != null)
            {
                return profile.LifeData;
            }

            return null;
        }
    }

    public UILabel LoversTitleLabel;
    public UILabel LoversNameLabel;

    public UILabel RepresentativeFightLabel;
    public UILabel RepresentativeJobLabel;
    public UILabel RepresentativeTempleLabel;
    public UILabel RepresentativeOtherLabel;

    public UILabel MatchPointLocalLabel;
    public UILabel MatchPointTotalLabel;

    public UILabel StatusDateLabel;
    public UILabel StatusMatchLabel;
    public UILabel StatusMarriageLabel;
    public UILabel StatusFuneralLabel;
    public UILabel StatusHappyLabel;
    public UILabel StatusSmellLabel;
    public UILabel StatusHungryLabel;
    public UILabel StatusTiredLabel;
    public UILabel TalentsLabel;

    public UILabel PetLabel;

    public FamilyTreeDelegate familyTreeDelegate;
    public UIButton FamilyTreeButton;

    /// <summary>
    /// Indexed by AnimalData.ParamCode value, one slot per code; Initialize skips null slots.
    /// </summary>
    public ParamDrawer[] ParamDrawers = new ParamDrawer[EnumUtility.Length<AnimalData.ParamCode>()];

    /// <summary>
    /// Shown only for the player and only outside a dungeon area.
    /// </summary>
    public GameObject[] WeaponSkillObjects;

    private AnimalInfoDrawer profileInfo;

    private AnimalModelDrawer modelDrawer;

    private AnimalData data;

    private ProfileData profile;

    [SerializeField]
    private CharacterCustomizeButton characterCustomizeButton;

    public WeaponInfoDrawer WeaponInfo;
    /// <summary>
    /// Indexed by the int value of SkillSlot, which refleshSkillInfos uses as the index.
    /// </summary>
    public SkillInfoDrawer[] SkillInfos = new SkillInfoDrawer[EnumUtility.Length<SkillSlot>()];
    public ItemInfoDrawer CostumeInfo;
    /// <summary>
    /// Indexed by offset, turned back into an AccessoryType through AccessoryTypeExt.ParseOffset.
    /// </summary>
    public ItemInfoDrawer[] AccessoryInfos = new ItemInfoDrawer[EnumUtility.Length<AccessoryType>()];
    /// <summary>
    /// Slots at or past the data's LimitEquipEnchant are hidden by refleshEnchantInfo.
    /// </summary>
    public ItemInfoDrawer[] EnchantInfos = new ItemInfoDrawer[5];

    /// <summary>
    /// True only when this panel issued the Profile pause, so Close resumes animals only for a
    /// pause it started and leaves an earlier profile pause in place.
    /// </summary>
    private bool isPauseStart;

    /// <summary>
    /// True when the drawer and its viewport exist and the viewport object is active both locally
    /// and in the hierarchy; decides whether the model drawer is enabled again after customizing.
    /// </summary>
    private bool modelActive(AnimalModelDrawer modelDrawer)
    {
        return
            modelDrawer != null &&
            modelDrawer.ModelViewport != null &&
            modelDrawer.ModelViewport.gameObject.activeSelf &&
            modelDrawer.ModelViewport.gameObject.activeInHierarchy;
    }

    public void Initialize(AnimalData data, CloseDelegate closeDelegate = null, FamilyTreeDelegate familyTreeDelegate = null)
    {
        // Common parts with the profile details title are added before base.initialize runs.
        addCommonParts(SystemText.TitleProfileDetails.GetText(), true, true);
        
        base.initialize();

        profileInfo = GetComponent<AnimalInfoDrawer>();

        this.data = data;
        this.closeDelegate = closeDelegate;
        this.familyTreeDelegate = familyTreeDelegate;

        if (data != null)
        {
            if (data.IsHuman)
            {
                // Only human data gets a profile lookup; the profile feeds LifeData, the customize
                // button and the family tree panel.
                profile = WorldData.FindProfile(data.AnimalId);
            }

            initializeProfile(data);

            modelDrawer = GetComponent<AnimalModelDrawer>();
            if (modelDrawer != null)
            {
                // modelLoaded is the completion callback and removes the now-loading panel added
                // just below.
                modelDrawer.Initialize(data, modelLoaded);
            }

            {
                addNowLoadingPanel();

                refleshWeaponInfo();
                refleshCostumeInfo();
                refleshAccessoryInfo();
                refleshEnchantInfo();
            }

            // The array index is cast to ParamCode, so drawers must be placed in enum order.
            for (int i = 0; i < ParamDrawers.Length; i++)
            {
                if (ParamDrawers[i] != null)
                {
                    AnimalData.ParamCode code = (AnimalData.ParamCode)i;
                    AnimalData.Param param = data.GetParam(code);
                    ParamDrawers[i].Initialize(param, data.ParamBoost(code));
                }
            }

            if (FamilyTreeButton != null)
            {
                if (data.IsPlayer)
                {
                    HumanData lifeData = data.GetHuman;

                    // For the player the button shows only once married or past the first
                    // generation; for any other data it is always shown.
                    FamilyTreeButton.gameObject.SetActive(lifeData.IsMarriaged || !lifeData.IsFirstGeneration);
                }
                else
                {
                    FamilyTreeButton.gameObject.SetActive(true);
                }
            }

            {
                bool enable = data.IsPlayer && !AreaData.IsDungeon(data.NowArea);

                foreach (GameObject go in WeaponSkillObjects)
                {
                    if (go != null)
                    {
                        go.SetActive(enable);
                    }
                }
            }

            if (characterCustomizeButton != null)
            {
                // The first callback disables the model drawer while customizing; the second
                // refreshes the costume and accessory drawers, adds a loading panel and rebuilds
                // the model from the same data.
                characterCustomizeButton.Set(data, profile,
                    () =>
                    {
                        modelDrawer.enabled = false;
                    },
                    () =>
                    {
                        refleshCostumeInfo();
                        refleshAccessoryInfo();

                        addNowLoadingPanel();

                        // The drawer is enabled only if its viewport is still active, and the old
                        // model is removed before Initialize loads it again.
                        modelDrawer.enabled = modelActive(modelDrawer);
                        modelDrawer.AnimalModel.RemoveModel();
                        modelDrawer.Initialize(data, modelLoaded);
                    });
            }
        }

        // A profile opened while a profile pause is already active does not pause again, so its
        // Close does not resume.
        if (!WorldData.IsProfile)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Profile);

            isPauseStart = true;
        }
    }

    /// <summary>
    /// Sets each assigned label from the human life data and skips unassigned ones; without life
    /// data most labels are set to null. familyTreeClosed calls it again with the same data.
    /// </summary>
    private void initializeProfile(AnimalData ad)
    {
        profileInfo.Initialize(ad);

        HumanData lifeData = ad == null ? null : ad.GetHuman;

        // A null lover makes the lover labels show the fresh lover text and the none text.
        HumanData loversData = lifeData == null ? null : lifeData.GetAllLover;

        if (LoversTitleLabel != null)
        {
            LoversTitleLabel.text = loversData == null ? SystemText.FriendRankFreshLover.GetText() : lifeData.LoversLabel;
        }

        if (LoversNameLabel != null)
        {
            LoversNameLabel.text = loversData == null ? SystemText.None.GetText() : loversData.AutoNameLong;
        }

        if (RepresentativeFightLabel != null)
        {
            // The conditional binds looser than ??, so the none text is used only when life data
            // exists but has no title in the group; without life data the label is null.
            RepresentativeFightLabel.text =
                lifeData == null ? null : lifeData.TitleStringGroup(HumanData.TitleGroup.Fight) ?? SystemText.RepresentativeFightNone.GetText();
        }

        if (RepresentativeJobLabel != null)
        {
            RepresentativeJobLabel.text =
                lifeData == null ? null : lifeData.TitleStringGroup(HumanData.TitleGroup.Job) ?? SystemText.RepresentativeJobNone.GetText();
        }

        if (RepresentativeTempleLabel != null)
        {
            RepresentativeTempleLabel.text =
                lifeData == null ? null : lifeData.TitleStringGroup(HumanData.TitleGroup.Temple) ?? SystemText.RepresentativeTempleNone.GetText();
        }

        if (RepresentativeOtherLabel != null)
        {
            RepresentativeOtherLabel.text =
                lifeData == null ? null : lifeData.TitleStringGroup(HumanData.TitleGroup.Other) ?? SystemText.RepresentativeOtherNone.GetText();
        }

        if (MatchPointLocalLabel != null)
        {
            if (lifeData != null)
            {
                // A missing record counts as zero. With 3 wins and 1 loss the record is 3, the win
                // text, 1 and the lose text joined with no separator, then passed as the only
                // argument to the year match format.
                int win = lifeData.MatchPointLocal == null ? 0 : lifeData.MatchPointLocal.Win;
                int lose = lifeData.MatchPointLocal == null ? 0 : lifeData.MatchPointLocal.Loss;
                string record = string.Format("{0}{1}{2}{3}", win, SystemText.Win.GetText(), lose, SystemText.Lose.GetText());
                MatchPointLocalLabel.text = string.Format(SystemText.YearMatchLabelFormat.GetText(), record);
            }
            else
            {
                MatchPointLocalLabel.text = null;
            }
        }

        if (MatchPointTotalLabel != null)
        {
            if (lifeData != null)
            {
                // Same as the local record, built from the total match points and the total
                // format.
                int win = lifeData.MatchPointTotal == null ? 0 : lifeData.MatchPointTotal.Win;
                int lose = lifeData.MatchPointTotal == null ? 0 : lifeData.MatchPointTotal.Loss;
                string record = string.Format("{0}{1}{2}{3}", win, SystemText.Win.GetText(), lose, SystemText.Lose.GetText());
                MatchPointTotalLabel.text = string.Format(SystemText.TotalMatchLabelFormat.GetText(), record);
            }
            else
            {
                MatchPointTotalLabel.text = null;
            }
        }

        if (StatusDateLabel != null)
        {
            StatusDateLabel.text = lifeData == null ? null : lifeData.StrStatusDate;
        }

        if (StatusMatchLabel != null)
        {
            StatusMatchLabel.text = lifeData == null ? null : lifeData.StrStatusMatch;
        }

        if (StatusMarriageLabel != null)
        {
            StatusMarriageLabel.text = lifeData == null ? null : lifeData.StrStatusMarriage;
        }

        if (StatusFuneralLabel != null)
        {
            StatusFuneralLabel.text = lifeData == null ? null : lifeData.StrStatusFuneral;
        }

        if (StatusHappyLabel != null)
        {
            StatusHappyLabel.text = lifeData == null ? null : lifeData.StrStatusHappy;
        }

        if (StatusSmellLabel != null)
        {
            StatusSmellLabel.text = lifeData == null ? null : lifeData.StrStatusSmell;
        }

        if (StatusHungryLabel != null)
        {
            StatusHungryLabel.text = lifeData == null ? null : lifeData.StrStatusHungry;
        }

        if (StatusTiredLabel != null)
        {
            StatusTiredLabel.text = lifeData == null ? null : lifeData.StrStatusTired;
        }

        if (TalentsLabel != null)
        {
            if (lifeData != null)
            {
                // Talents are appended in a fixed order with commas and no spaces; with agility
                // and lucky set the text is the agility text, a comma, then the lucky text.
                string talents = string.Empty;

                if (lifeData.IsAgility)
                {
                    talents = concatByCommas(talents, SystemText.TalentAgility.GetText());
                }

                if (lifeData.IsStrength)
                {
                    talents = concatByCommas(talents, SystemText.TalentStrength.GetText());
                }

                if (lifeData.IsSpirit)
                {
                    talents = concatByCommas(talents, SystemText.TalentSpirit.GetText());
                }

                if (lifeData.IsCharisma)
                {
                    talents = concatByCommas(talents, SystemText.TalentCharisma.GetText());
                }

                if (lifeData.IsLucky)
                {
                    talents = concatByCommas(talents, SystemText.TalentLucky.GetText());
                }

                if (lifeData.IsAgriculture)
                {
                    talents = concatByCommas(talents, SystemText.TalentFarm.GetText());
                }

                if (string.IsNullOrEmpty(talents))
                {
                    talents = SystemText.None.GetText();
                }

                TalentsLabel.text = talents;
            }
            else
            {
                TalentsLabel.text = null;
            }
        }

        if (PetLabel != null)
        {
            string strPet = null;

            // Pet text appears only for an Imu owned by the player; in every other case the label
            // is set to null.
            if (ad != null && ad.IsImu)
            {
                if (ad.GetImu.IsOwner(playerData))
                {
                    strPet = string.Format(SystemText.ProfilePetMessage.GetText(), SystemText.Imu.GetText());
                }
            }

            PetLabel.text = strPet;
        }
    }

    /// <summary>
    /// Adds a comma only when both sides are non-empty, so no leading or trailing comma appears: an
    /// empty string and "A" give "A", while "A" and "B" give "A,B".
    /// </summary>
    private string concatByCommas(string s1, string s2)
    {
        if (string.IsNullOrEmpty(s1))
        {
            return s2;
        }

        if (string.IsNullOrEmpty(s2))
        {
            return s1;
        }

        return string.Format("{0},{1}", s1, s2);
    }

    /// <summary>
    /// Closes the loading panel added in Initialize or in the customize callback.
    /// </summary>
    private void modelLoaded(AnimalModelDrawer amd)
    {
        removeNowLoadingPanel();
    }

    /// <summary>
    /// Resumes animals only when this panel started the Profile pause, then closes through the base
    /// panel.
    /// </summary>
    public override void Close()
    {
        if (isPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Profile);
        }

        base.Close();
    }

    /// <summary>
    /// Only plays the tab sound here.
    /// </summary>
    public void Tab1ButtonClick()
    {
        playSE("se_tab");
    }

    public void Tab2ButtonClick()
    {
        playSE("se_tab");
    }

    public void Tab3ButtonClick()
    {
        playSE("se_tab");
    }

    public void Tab4ButtonClick()
    {
        playSE("se_tab");
    }

    /// <summary>
    /// Ignored after the panel is closed. Otherwise a caller delegate is run once, cleared and the
    /// panel closed, or a family tree panel opens for the profile with the model drawer disabled
    /// until familyTreeClosed.
    /// </summary>
    public void FamilyTreeButtonClick()
    {
        if (!isClosed)
        {
            playSE("se_ok");

            if (familyTreeDelegate != null)
            {
                familyTreeDelegate();
                familyTreeDelegate = null;
                Close();
            }
            else
            {
                Root.AddFamilyTreePanel(profile, familyTreeClosed);
                modelDrawer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Enables the model again and refills the labels from the stored data.
    /// </summary>
    private void familyTreeClosed()
    {
        modelDrawer.enabled = true;

        initializeProfile(data);
    }

    public void WeaponChangeButtonClick()
    {
        playSE("se_ok");

        // refleshWeaponInfo is the callback, so the weapon drawer and, through it, the skill
        // drawers are refilled from the data.
        Root.AddWeaponChangeListPanel(refleshWeaponInfo);
    }

    /// <summary>
    /// Refreshes the skill drawers right after the weapon drawer.
    /// </summary>
    private void refleshWeaponInfo()
    {
        if (WeaponInfo != null)
        {
            WeaponInfo.Initialize(data.Weapon);
        }

        refleshSkillInfos();
    }

    public void SkillSetButtonClick()
    {
        playSE("se_ok");

        Root.AddSkillSetPanel(refleshSkillInfos);
    }

    /// <summary>
    /// Each SkillSlot value's int is used as the index, so SkillInfos needs a slot for the largest
    /// value; null entries are skipped.
    /// </summary>
    private void refleshSkillInfos()
    {
        if (SkillInfos != null && SkillInfos.Length > 0)
        {
            foreach (SkillSlot skillSlot in Enum.GetValues(typeof(SkillSlot)))
            {
                SkillInfoDrawer skillInfoDrawer = SkillInfos[(int)skillSlot];
                if (skillInfoDrawer != null)
                {
                    skillInfoDrawer.Initialize(data.GetActiveSkill(skillSlot), false);
                }
            }
        }
    }

    private void refleshCostumeInfo()
    {
        if (CostumeInfo != null)
        {
            // Id 0 means no costume and gives ItemData.None; any other id gives a one-count
            // ItemData. A missing item gets the equip-none text written over the name after
            // Initialize.
            uint itemId = data == null ? 0 : data.CurrentCostumeItemId;
            ItemData item = itemId == 0 ? ItemData.None : new ItemData(itemId, 1);
            CostumeInfo.Initialize(item);

            if (!item.IsExist && CostumeInfo.NameLabel != null)
            {
                CostumeInfo.NameLabel.text = SystemText.EquipNone.GetText();
            }
        }
    }

    private void refleshAccessoryInfo()
    {
        for (int i = 0; i < AccessoryInfos.Length; i++)
        {
            ItemInfoDrawer itemInfoDrawer = AccessoryInfos[i];
            if (itemInfoDrawer != null)
            {
                // The loop index is turned back into an AccessoryType through ParseOffset for the
                // lookup.
                uint itemId = data == null ? 0 : data.GetCurrentAccessory(AccessoryTypeExt.ParseOffset(i));
                ItemData item = itemId == 0 ? ItemData.None : new ItemData(itemId, 1);
                itemInfoDrawer.Initialize(item);

                if (!item.IsExist && itemInfoDrawer.NameLabel != null)
                {
                    itemInfoDrawer.NameLabel.text = SystemText.EquipNone.GetText();
                }
            }
        }
    }

    private void refleshEnchantInfo()
    {
        for (int i = 0; i < EnchantInfos.Length; i++)
        {
            ItemInfoDrawer itemInfoDrawer = EnchantInfos[i];

            if (itemInfoDrawer != null)
            {
                // With a LimitEquipEnchant of 3, slots 0 to 2 show the equipped enchant or the
                // none text, and slots 3 and 4 are hidden.
                if (i < data.LimitEquipEnchant)
                {
                    ItemData item = data.GetEquipEnchant(i);
                    itemInfoDrawer.Initialize(item);

                    if (!item.IsExist && itemInfoDrawer.EnchantNameLabel != null)
                    {
                        itemInfoDrawer.EnchantNameLabel.text = SystemText.EquipNone.GetText();
                    }
                }
                else
                {
                    itemInfoDrawer.gameObject.SetActive(false);
                }
            }
        }
    }
}
