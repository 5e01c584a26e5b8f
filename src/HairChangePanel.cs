/*
 * Lets the player restyle hair and beard on a 3D preview and then commits the choice. It works on
 * one of two sources: a save slot when slotNo is non-zero, or the target HumanData otherwise, and
 * the appearance, costume, face and child reads follow that choice. Initialize pauses animals,
 * loads the preview model, and hooks two selection lists whose callbacks update appearance and the
 * preview. DecisionButtonClick may demand a hair catalog item for non-preset styles; finished then
 * writes the result back, saves and closes. Close destroys the preview and resumes animals.
 */
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
public class HairChangePanel : AbstractPanel
{
    private const uint HairDoItemId = 2500u;
    private const uint HairCatalogItemId = 2502u;
    private const uint HairShopId = 3200u;
    /// <summary>
    /// Hair style ids from 0 to PresetHairTypeCount - 1 need no catalog item. Any id at or above it
    /// needs one when the hair style has been changed.
    /// </summary>
    private const int PresetHairTypeCount = 8;

    [SerializeField]
    [Binding("CloseButton")]
    public UIButton CloseButton = null;

    private HumanModelDrawer humanModelDrawer = null;
    private GameObject model { get { return this.humanModelDrawer.Model; } }

    //-------------------------------------------------------------------------

    private HumanData user = null;
    private HumanData target = null;
    private int slotNo = 0;
    /// <summary>
    /// slotNo 0 means the target is edited directly. Any other value edits that save slot, and the
    /// appearance data then comes from the slot.
    /// </summary>
    private bool isSlot { get { return (this.slotNo != 0); } }
    /// <summary>
    /// The costume comes from the slot, or from the target's room costume. Both the model setup and
    /// each hair prefab load use it.
    /// </summary>
    private uint costumeId { get { return this.isSlot ? WorldData.SaveData.GetSlotCostumeId(this.slotNo) : this.target.RoomCostumeId; } }
    private AppearanceData originalAppearance = null;
    private AppearanceData appearance = null;
    private AccessoryData accessory = null;
    private ProfileData.FaceBaseType faceBaseType = ProfileData.FaceBaseType.Normal;
    private ProfileData.FacePartsType facePartsType = ProfileData.FacePartsType.AdultMale;
    /// <summary>
    /// When a human is edited directly and either the user or the target is not the player, this is
    /// always true, so the decision button is enabled. Otherwise it needs a change in the hair or
    /// beard list.
    /// </summary>
    private bool isChanged { get { if(!this.isSlot){ if(!this.user.IsPlayer || !this.target.IsPlayer)return true; } return (this.hairStyleChangeList.IsChange() || this.beardChangeList.IsChange()); } }
    /// <summary>
    /// Read in Initialize to decide whether the camera moves in close.
    /// </summary>
    private bool isChild
    {
        get
        {
            if (this.isSlot)
            {
                var slotPC = WorldData.SaveData.GetSlotPC(this.slotNo);
                return slotPC.IsChild;
            }
            return this.target.IsChild;
        }
    }
    [SerializeField]
    [Binding("DesicionButton")]
    public UIButton DecisionButton = null;
    /// <summary>
    /// Holds the catalog confirm dialog or shop alert opened by DecisionButtonClick. While it is
    /// non-null, further decision clicks do nothing.
    /// </summary>
    private GameObject confirmPanel = null;

    //-------------------------------------------------------------------------
    // 個別パーツ.

    [Header("【自動設定】.")]

    [SerializeField]
    [Binding("HairStyle")]
    public UI.CharacterCustomize.ChangeHairStyleList hairStyleChangeList = new UI.CharacterCustomize.ChangeHairStyleList();

    [SerializeField]
    [Binding("Beard")]
    public UI.CharacterCustomize.ChangeBeardList beardChangeList = new UI.CharacterCustomize.ChangeBeardList();

    //-------------------------------------------------------------------------

    private void setEnabledModel(bool enabled)
    {
        if (this.humanModelDrawer != null) this.humanModelDrawer.enabled = enabled;
    }

    //-------------------------------------------------------------------------

    private void Awake()
    {
        // RequireComponent makes sure this component is present on the same object.
        this.humanModelDrawer = this.GetComponent<HumanModelDrawer>();
    }

    //-------------------------------------------------------------------------

    public void Initialize(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        base.initialize();

        MasterItem item = Master.GetItemRecord(HairDoItemId);
        addCommonParts((item != null) ?  item.Name : " ", true, true);

        // Paused with PauseMode.Etc, which the resume in Close matches.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        this.user = user;
        this.target = target;
        this.slotNo = slotNo;
        this.closeDelegate = closeDelegate;
        // The edited appearance is built from originalAppearance, which also supplies the lists'
        // starting ids.
        originalAppearance = this.isSlot ? WorldData.SaveData.GetSlotAppearance(this.slotNo) : target.Appearance;
        this.appearance = new AppearanceData(originalAppearance);
        this.facePartsType = this.isSlot ? WorldData.SaveData.GetSlotFacePartsType(this.slotNo) : this.target.GetFacePartsType;
        this.faceBaseType = this.isSlot ? WorldData.SaveData.GetSlotFaceBaseType(this.slotNo) : this.target.GetFaceBaseType;
        this.accessory = this.isSlot ? WorldData.SaveData.GetSlotAccessory(this.slotNo) : this.target.Accessory;

        if (this.CloseButton != null) this.CloseButton.gameObject.SetActive(this.isSlot || this.target.IsPlayer);
        if (this.CloseButton != null) this.CloseButton.gameObject.SetActive(this.isSlot || this.target.IsPlayer);

        // Only the child case changes the viewport; adults keep the drawer's own camera settings.
        if (this.isChild)
        {
            this.humanModelDrawer.ModelViewport.CameraDirection = new Vector3(0, 1.2f, 7.6f); // 顔アップ  .
            this.humanModelDrawer.ModelViewport.CameraFieldOfView = 5;
        }

        // modelLoaded removes the loading panel that is added next.
        this.humanModelDrawer.Initialize(this.appearance, this.costumeId, accessory, faceBaseType, facePartsType, this.modelLoaded);

        this.addNowLoadingPanel();

        this.initializeHairStyl();
        this.initializeBeard();
        // Sets the button's initial state from isChanged, before any selection has been made.
        this.updateDecisionButton();
    }

    //-------------------------------------------------------------------------

    public override void Close()
    {
        // The preview model is destroyed before animals resume and the panel closes.
        if(this.model != null)
        {
            Destroy(this.model);
        }

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }

    //-------------------------------------------------------------------------

    private void modelLoaded(AnimalModelDrawer amd)
    {
        this.removeNowLoadingPanel();
    }

    //-------------------------------------------------------------------------

    private void initializeHairStyl()
    {
        if (!UnityUtility.AnyNull(this.hairStyleChangeList))
        {
            this.hairStyleChangeList.Initialize((uint)this.originalAppearance.HairStyle, (data, changeItem, haveItem) =>
            {
                // The list may call back after the panel is destroyed. Unity's overloaded equality
                // makes a destroyed component compare equal to null, so the callback stops here.
                if (this == null) return;

                this.appearance.HairStyle = (AppearanceData.HairType)data.Id;

                // The hair prefab depends on the costume. The custom color is applied after the
                // load so that the newly loaded hair receives it.
                this.humanModelDrawer.HumanModel.LoadHairPrefab(this.costumeId, this.appearance.HairStyle);
                this.humanModelDrawer.HumanModel.SetHairColor(this.appearance.CustomHairColor);

                this.updateDecisionButton();
            });
        }
    }

    //-------------------------------------------------------------------------

    private AppearanceData.BeardType currentBeard { get { return this.isEnableBeard ? this.appearance.CurrentBeard : AppearanceData.BeardType.None; } set { this.appearance.CurrentBeard = value; } }
    /// <summary>
    /// A male adult slot character allows a beard. Otherwise the result comes from the target's sex
    /// and age.
    /// </summary>
    private bool isEnableBeard { get { if (this.isSlot){var slotPC = WorldData.SaveData.GetSlotPC(this.slotNo); if (slotPC != null && slotPC.IsMale && slotPC.IsAdult){return true;}} return (this.target.IsMale && this.target.IsAdult); } }

    //-------------------------------------------------------------------------

    private void initializeBeard()
    {
        if (!UnityUtility.AnyNull(this.beardChangeList))
        {
            this.beardChangeList.Initialize((uint)this.originalAppearance.CurrentBeard, (data, changeItem, haveItem) =>
            {
                if (this == null) return;

                // Selections are ignored when beards are not allowed, and Show below hides the
                // list in that case.
                if (this.isEnableBeard)
                {
                    this.currentBeard = (AppearanceData.BeardType)data.Id;

                    this.humanModelDrawer.HumanModel.SetBeard(this.currentBeard, this.appearance.CustomHairColor);

                    this.updateDecisionButton();
                }
            });

            this.beardChangeList.Show(this.isEnableBeard);
        }
    }

    //-------------------------------------------------------------------------

    private void updateDecisionButton()
    {
        if (this.DecisionButton != null) this.DecisionButton.isEnabled = this.isChanged;
    }

    //-------------------------------------------------------------------------

    public void DecisionButtonClick()
    {
        playSE("se_ok");

        if (this.confirmPanel == null)
        {
            // For example, choosing hair id 10 (at or above 8) takes the catalog path. Id 3, or an
            // unchanged hair style, goes straight to finished. A beard-only change never needs a
            // catalog.
            if ((int)this.appearance.HairStyle >= PresetHairTypeCount && this.hairStyleChangeList.IsChange())
            {
                var itemId = HairCatalogItemId;
                // The number of catalogs held decides between a use-confirm dialog and an alert
                // offering Back or Shop.
                var item = new ItemData(itemId, playerData.CountItem(itemId));
                if (item.Count > 0)
                {
                    this.confirmPanel = Root.AddItemUseConfirmPanel(item, this.hairCatalogUsed, item.UseConfirmText, item.UseButtonText, null, this.hairCatalogClosed);
                }
                else
                {
                    var msg = string.Format(SystemTextExt.GetText(SystemText.DontHaveFormat2), item.Name);
                    this.confirmPanel = Root.AddSmallAlertPanel(msg, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
                                                                     new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "hairCatalogShopButtonClick", true, AtlasImage.button_foot_red));
                }

                // The preview is turned off while either dialog is up. hairCatalogClosed or
                // alertCloseButtonClick turns it back on.
                this.setEnabledModel(false);
            }
            else
            {
                this.finished();
            }
        }
    }

    //-------------------------------------------------------------------------

    private void hairCatalogUsed(ItemData item)
    {
        // One catalog is taken from playerData before the change is committed.
        this.playerData.AddItem(HairCatalogItemId, -1, false);
        this.finished();
    }

    //-------------------------------------------------------------------------

    private void hairCatalogClosed()
    {
        this.setEnabledModel(true);
    }

    //-------------------------------------------------------------------------

    protected override void alertCloseButtonClick()
    {
        base.alertCloseButtonClick();
        this.setEnabledModel(true);
    }

    //-------------------------------------------------------------------------

    private void hairCatalogShopButtonClick()
    {
        // When the shop closes, hairCatalogClosed is reused to restore the preview.
        this.Root.AddTradeShopListPanel(HairShopId, this.hairCatalogClosed);
    }

    //-------------------------------------------------------------------------

    private void finished()
    {
        // Slot mode writes hair and beard into the save slot. Otherwise the target is changed, and
        // its scene object is refreshed only for a part whose Change call returned true.
        if (this.isSlot)
        {
            WorldData.SaveData.SetSlotHairStyle(this.slotNo, this.appearance.HairStyle);
            WorldData.SaveData.SetSlotBeard(this.slotNo, this.appearance.CurrentBeard);
            WorldData.SetDisableSimleSavePC();
        }
        else
        {
            if (this.target.ChangeHairStyle(this.appearance.HairStyle))
            {
                this.target.HumanObject.UpdateHairStyle();
            }
            if (this.target.ChangeBeard(this.appearance.CurrentBeard))
            {
                this.target.HumanObject.UpdateBeard();
            }

            // If the user holds a barber item, one is consumed and the held-item display is
            // refreshed; this happens only on the non-slot path.
            var item = this.user.HandItem;
            if (item.IsExist && item.Type == ItemType.Barber)
            {   // 手持ちを減らす.
                this.user.AddItem(item.Id, -1, false);
                this.user.HumanObject.UpdateHandItem();
            }
        }

        // Both paths save before the sound plays and the panel closes; Close then resumes animals.
        WorldData.SavePC(true, false);

        this.playSE("se_hairdo");
        this.Close();
    }
}
