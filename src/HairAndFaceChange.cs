/*
 * Drives the hair-and-face customization page. On Initialize it copies the target's appearance
 * twice: one copy stays as the starting selection and the other is edited. It also wires each
 * option list so that a pick writes into the edited copy, redraws the preview model through
 * flagged partial updates and refreshes the item icons. ChangeListPanel switches between the
 * costume and face sub-panels and moves the preview camera using per-panel settings. Decision then
 * runs the confirm panel through the face, hair color and hair style steps in that order, with
 * each step's callback opening the next. Initialize must run first, since the other members read
 * the target and the working copy it sets up.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UI.CharacterCustomize;

public class HairAndFaceChange : MonoBehaviour
{
    /// <summary>
    /// Camera and layout settings set in the inspector, one entry per ChangePanelType. Entries are
    /// indexed by the enum's integer value, so Costume reads element 0 and Face reads element 1.
    /// MaleCameraY and FemaleCameraY replace the Y of CameraPosition in the costume view, and
    /// LeftTop and RightBottom bound the viewport.
    /// </summary>
    [Serializable]
    public class ChangePanelData
    {
        public Vector3 RotationButtonObjectPosition;
        public Vector3 CameraPosition;
        public Vector3 CameraAngle;
        public float MaleCameraY;
        public float FemaleCameraY;
        public float Fov;
        public Transform LeftTop;
        public Transform RightBottom;
    }

    [Binding("RotationButton")]
    public GameObject RotationButtonObject;
    [Binding("CostumeChangeObject")]
    public GameObject CostumeObject;
    [Binding("FaceChangeObject")]
    public GameObject FaceObject;

    [HeaderAttribute("【手動設定】.")]
    [SerializeField]
    ChangePanelData[] changePanelData = new ChangePanelData[Enum.GetNames(typeof(ChangePanelType)).Length];

    [Binding("ModelViewport")]
    public HumanModelDrawer humanModelDrawer;
    [Binding("ModelViewport")]
    public WidgetViewport widgetViewport;
    [Binding("ItemGrid")]
    public UIGrid grid;
    [Binding("ExpressionChangeButton")]
    public UIButton expressionChangeButton;

    [Binding("HairAndFaceChangeConfirm")]
    public HairAndFaceChangeConfirm hairAndFaceChangeConfirm;

    [Binding("MagicalMakeupItemIcon")]
    public HairAndFaceChangeItemCell magicalMakeup;
    [Binding("HairColorItemIcon")]
    public HairAndFaceChangeItemCell hairColor;
    [Binding("BarberKitItemIcon")]
    public HairAndFaceChangeItemCell barberKit;
    [Binding("HairCatalogItemIcon")]
    public HairAndFaceChangeItemCell hairCatalog;

    /// <summary>
    /// The character being edited. facePartsType and isEnableBeard also read it, so they cannot
    /// work before Initialize sets it.
    /// </summary>
    HumanData target;
    MasterCostume costume;
    uint costumeId;
    CostumeChangePanel parentPanel;

    /// <summary>
    /// Untouched copy of the appearance taken at Initialize, used only as each list's starting
    /// selection.
    /// </summary>
    AppearanceData baseAppearance;
    /// <summary>
    /// Working copy that the list callbacks edit and that Decision hands to the confirm panel. The
    /// target's own data changes only when the confirm panel applies it.
    /// </summary>
    AppearanceData appearance;
    /// <summary>
    /// Expression shown in the preview; it starts at the enum's default and the expression button
    /// advances it with wrap-around.
    /// </summary>
    HumanData.Expression currentExpression;

    [HeaderAttribute("【自動設定】.")]
    [Binding("Eyebrow")]
    public ChangeEyebrowList eyebrowChangeList = new ChangeEyebrowList();
    [Binding("Eyes")]
    public ChangeEyesList eyesChangeList = new ChangeEyesList();
    [Binding("Mouth")]
    public ChangeMouthList mouthChangeList = new ChangeMouthList();
    [Binding("SkinColor")]
    public ChangeSkinColorList skinColorChangeList = new ChangeSkinColorList();

    [Binding("HairColor")]
    public  ChangeHairColorList hairColorChangeList = new ChangeHairColorList();
    [Binding("HairStyle")]
    public  ChangeHairStyleList hairStyleChangeList = new ChangeHairStyleList();
    [Binding("Beard")]
    public ChangeBeardList beardChangeList = new ChangeBeardList();

    //0 = 服選択、1 = 顔パーツ選択
    public enum ChangePanelType : int
    {
        Costume = 0,
        Face = 1,
    }

    public HairAndFaceChangeConfirm ConfirmPanel
    {
        get { return hairAndFaceChangeConfirm; }
    }

    //着せ替えパネルが開いているか
    public bool IsCostumePanel
    {
        get
        {
            // Reads only the face object's state, so it is true whenever the face sub-panel is
            // hidden, including before ChangeListPanel has run.
            return !FaceObject.activeSelf;
        }
    }
    public bool IsConfirmPanel
    {
        get { return hairAndFaceChangeConfirm.gameObject.activeSelf; }
    }

    //女性の顔パーツタイプを取得
    private ProfileData.FacePartsType facePartsType
    {
        get { return target.GetFacePartsType; }
    }

    void OnDestroy()
    {
        if (UnityUtility.AnyNull(expressionChangeButton))
        {
            return;
        }
        // Clearing the event drops the handler lambda, which captures this component and the
        // parent panel.
        NGUIUtility.SetButtonEvent(expressionChangeButton, null);
    }
    //コスチュームIDをセット
    private void setCostumeId(uint costumeId)
    {
        this.costumeId = costumeId;
        // The loaded record supplies the texture name that the skin update in updateModel uses to
        // build the body texture name.
        costume = Master.GetCostumeRecord(this.costumeId);
    }

    public void Initialize(CostumeChangePanel parentPanel, HumanData target, uint costumeId)
    {
        // If any required reference is missing, nothing is stored, so target stays null and
        // ChangeListPanel later returns at its first check.
        if (UnityUtility.AnyNull(parentPanel, target, RotationButtonObject, CostumeObject, FaceObject, humanModelDrawer, widgetViewport, grid, hairAndFaceChangeConfirm, expressionChangeButton))
        {
            return;
        }
        this.parentPanel = parentPanel;
        hairAndFaceChangeConfirm.gameObject.SetActive(false);
        this.target = target;
        // Needs target, set just above, because it copies target.Appearance.
        initializeFaceParts();
        NGUIUtility.SetButtonEvent(expressionChangeButton, () =>
        {
            if (!parentPanel.CanButtonClick()) return;
            // Steps to the next expression and wraps. With four expressions, for example, value 3
            // gives next 4, which is not below 4, so it becomes 0.
            int next = (int)currentExpression + 1;
            next = (next < EnumUtility.Length<HumanData.Expression>()) ? next : 0;
            currentExpression = (HumanData.Expression)next;
            // The texture refresh goes through the parent panel, not through this class's
            // updateModel.
            this.parentPanel.UpdateFacePartsTexture();

            GameSystem.Instance.AudioManager.PlaySE("se_ok");
        });

        setCostumeId(costumeId);
    }

    /// <summary>
    /// 表示パネル切替
    /// </summary>
    /// <param name="type"></param>
    /// <param name="costumeId"></param>
    public void ChangeListPanel(ChangePanelType type, uint costumeId)
    {
        if (humanModelDrawer == null || target == null)
        {
            return;
        }
        // The costume id is updated even if the camera settings below are missing and the method
        // returns early.
        setCostumeId(costumeId);
        if (ChangePanelType.Face == type)
        {
            //顔変更
            CostumeObject.SetActive(false);
            FaceObject.SetActive(true);
        }
        else if (ChangePanelType.Costume == type)
        {
            //着せ替え変更
            CostumeObject.SetActive(true);
            FaceObject.SetActive(false);
        }
        // Without a camera or a settings entry for this type, the sub-panel is still switched and
        // only the camera stays as it was.
        if (widgetViewport == null || widgetViewport.CurrentCamera == null || changePanelData == null || (int)type >= changePanelData.Length || changePanelData[(int)type] == null)
        {
            return;
        }
        //カメラの設定
        ChangePanelData p = changePanelData[(int)type];
        RotationButtonObject.transform.localPosition = p.RotationButtonObjectPosition;
        if (ChangePanelType.Face == type)
        {
            // The face view ignores the configured position and angle and uses fixed values. It
            // takes only the field of view from settings and aims at the model's face target.
            widgetViewport.CameraDirection = new Vector3(0, 0, 7.3f);
            widgetViewport.CameraAngle = new Vector3(0, 180f, 0);
            widgetViewport.CameraFieldOfView = p.Fov;
            humanModelDrawer.SetCameraTarget(humanModelDrawer.ModelFaceTarget);
        }
        else if (humanModelDrawer.Model != null)
        {
            // Costume view: X and Z come from settings and Y depends on sex, so a male target with
            // MaleCameraY 1.2 gets (x, 1.2, z). This is skipped when no model is loaded, but the
            // viewport bounds below are still applied.
            widgetViewport.CameraDirection = new Vector3(p.CameraPosition.x, target.IsMale ? p.MaleCameraY : p.FemaleCameraY, p.CameraPosition.z);
            widgetViewport.CameraAngle = p.CameraAngle;
            widgetViewport.CameraFieldOfView = p.Fov;
            humanModelDrawer.SetCameraTarget(humanModelDrawer.Model.transform);
        }
        widgetViewport.InitializeViewport(p.LeftTop, p.RightBottom);
        widgetViewport.UpdateCamera();
    }

    /// <summary>
    /// Each Set either shows a confirm step or, when it has no items or a missing argument, runs
    /// its callback at once, so steps without changed items are skipped. All three steps get the
    /// same working appearance, and each applies only its own fields. finalAction runs after the
    /// hair style step completes.
    /// </summary>
    public void Decision(Action finalAction)
    {
        hairAndFaceChangeConfirm.gameObject.SetActive(true);
        if (hairAndFaceChangeConfirm != null)
        {
            hairAndFaceChangeConfirm.Set(HairAndFaceChangeConfirm.ChangeType.Face, target, appearance, getFaceChangeItem(), notHaveFaceChangeItem(), () =>
            {
                hairAndFaceChangeConfirm.Set(HairAndFaceChangeConfirm.ChangeType.HairColor, target, appearance, getHairColorChangeItem(), notHaveHairColorChangeItem(), () =>
                {
                    hairAndFaceChangeConfirm.Set(HairAndFaceChangeConfirm.ChangeType.HairStyle, target, appearance, getHairStyleChangeItem(), notHaveHairStyleChangeItem(), () =>
                    {
                        if (finalAction != null)
                        {
                            finalAction();
                        }
                    });
                });
            });
        }
    }
    /// <summary>
    /// Returns the working copy itself, so callers see any later edits.
    /// </summary>
    public AppearanceData GetAppearanceData()
    {
        return appearance;
    }

    #region 顔パーツ
    //コンポーネントを初期化
    private void initializeFaceParts()
    {
        // Two separate copies, so editing appearance leaves baseAppearance intact as the initial
        // selection for each list.
        baseAppearance = new AppearanceData(target.Appearance);
        appearance = new AppearanceData(target.Appearance);
        initializeEyebrow();
        initializeEyes();
        initializeMouth();
        initializeSkinColor();
        initializeHairStyl();
        initializeBeard();
        initializeHairColor();
        // Icons are refreshed only after every list is initialized, because they query the lists'
        // change state.
        updateFaceChangeItemIcon();
        updateHairColorChangeItemIcon();
        updateHairStyleChangeItemIcon();
    }

    //モデルをアップデート。モデルの状態は顔パーツ、肌、髪型、髪色フラグによって変化する
    [Flags]
    private enum UpdateFlag : int
    {
        /// <summary>
        /// Bit values, so several parts can be redrawn in one call; for example, FaceParts | Skin
        /// is 0x03.
        /// </summary>
        None        = 0,
        FaceParts   = 0x01,
        Skin        = 0x02,
        HairStyle   = 0x04,
        HairColor   = 0x08,
        Beard       = 0x10,
    }
    /// <summary>
    /// Applies only the flagged parts of the working appearance to the preview model and does
    /// nothing while no model is loaded. The checks run in a fixed order because the HairColor
    /// branch adds Beard before the beard check.
    /// </summary>
    private void updateModel(UpdateFlag flag)
    {
        if ((humanModelDrawer == null) || (humanModelDrawer.HumanModel == null))
        {
            return;
        }
        //顔の更新
        if ((flag & UpdateFlag.FaceParts) != 0)
        {
            humanModelDrawer.HumanModel.SetFacePartsTexture(appearance, facePartsType, currentExpression, currentExpression, currentExpression);
        }
        //肌色変更
        if ((flag & UpdateFlag.Skin) != 0)
        {
            //カスタムテクスチャの場合、現状肌色を切り替えない仕様のためボディーテクスチャはデフォルトのものを読み込んでいる
            string bodyTextureName = HumanModel.GetBodyTextureName(costume.TextureName, appearance.SkinColor);
            humanModelDrawer.HumanModel.LoadBodyTexture(bodyTextureName);
            // Falls back to the Normal face base when the target is missing, is not human or has
            // no profile.
            humanModelDrawer.HumanModel.SetFaceBaseTexture(target == null || !target.IsHuman || target.Profile == null ? ProfileData.FaceBaseType.Normal : target.Profile.GetFaceBaseType, appearance.SkinColor);
        }
        // 髪型変更
        if ((flag & UpdateFlag.HairStyle) != 0)
        {
            // A new hair prefab is loaded, so the hair color is applied again to it.
            humanModelDrawer.HumanModel.LoadHairPrefab(costumeId, appearance.HairStyle);
            humanModelDrawer.HumanModel.SetHairColorAndAppearanceData(appearance.CustomHairColor);
        }
        //髪色変更
        if ((flag & UpdateFlag.HairColor) != 0)
        {
            humanModelDrawer.HumanModel.SetHairColorAndAppearanceData(appearance.CustomHairColor);
            // The beard shares the hair color, so a color change also redraws the beard: flag 0x08
            // becomes 0x18.
            flag |= UpdateFlag.Beard;
        }
        //ヒゲ変更
        if ((flag & UpdateFlag.Beard) != 0 && isEnableBeard)
        {
            // This branch runs only while isEnableBeard holds, so currentBeard returns the stored
            // beard here rather than None.
            humanModelDrawer.HumanModel.SetBeard(currentBeard, appearance.CustomHairColor);
        }
    }

    /// <summary>
    /// 現在のモデルが持っている表情データを切り替える
    /// </summary>
    /// <param name="expression">表情情報</param>
    private void changeExpression(HumanData.Expression expression)
    {
        currentExpression = expression;
        // Unlike the expression button, this redraws the face directly through updateModel.
        updateModel(UpdateFlag.FaceParts);
    }
    public HumanData.Expression GetExpression()
    {
        return currentExpression;
    }
    //変更を加えた顔パーツ関連のアイテム
    private List<MasterItem> getFaceChangeItem(bool force = false)
    {
        // Merges the item lists of the four face lists. If any list is missing or the merge yields
        // null, an empty list is returned, so callers never get null.
        List<MasterItem> itemIdList = null;

        if (!UnityUtility.AnyNull(eyebrowChangeList, eyesChangeList, mouthChangeList, skinColorChangeList))
        {
            itemIdList = UiUtility.Item.MasterItemListMarge(eyebrowChangeList.CustomizeItemList(force), eyesChangeList.CustomizeItemList(force), mouthChangeList.CustomizeItemList(force), skinColorChangeList.CustomizeItemList(force));
        }
        itemIdList = itemIdList ?? new List<MasterItem>();

        return itemIdList;
    }
    //所持していない顔パーツ関連のアイテム
    private List<MasterItem> notHaveFaceChangeItem()
    {
        // Same merge as getFaceChangeItem but over the items the player lacks; it also never
        // returns null.
        List<MasterItem> notHaveList = null;

        if (!UnityUtility.AnyNull(eyebrowChangeList, eyesChangeList, mouthChangeList, skinColorChangeList))
        {
            notHaveList = UiUtility.Item.MasterItemListMarge(eyebrowChangeList.NotHaveCustomizeItemList(), eyesChangeList.NotHaveCustomizeItemList(), mouthChangeList.NotHaveCustomizeItemList(), skinColorChangeList.NotHaveCustomizeItemList());
        }
        notHaveList = notHaveList ?? new List<MasterItem>();

        return notHaveList;
    }
    //顔のパーツ、もしくは肌の色が現状と変わっているか
    private bool isFaceChange()
    {
        // Missing lists count as no change.
        return !UnityUtility.AnyNull(eyebrowChangeList, eyesChangeList, mouthChangeList, skinColorChangeList) && (eyebrowChangeList.IsChange() || eyesChangeList.IsChange() || mouthChangeList.IsChange() || skinColorChangeList.IsChange());
    }

    #region アップデート
    /// <summary>
    /// 顔のパーツ変更のアイコンを更新
    /// </summary>
    private void updateFaceChangeItemIcon()
    {
        if (UnityUtility.AnyNull(magicalMakeup))
        {
            return;
        }
        // The cell is given a fixed item id and is shown only while a face part or the skin color
        // differs from the start.
        magicalMakeup.Set(WorldData.PlayerData, 2501, isFaceChange());
    }
    #endregion
    #endregion

    #region 髪色
    //変更を加えた髪色関連のアイテム
    private List<MasterItem> getHairColorChangeItem(bool force = false)
    {
        // Never returns null; hair color has a single list, so no merge is needed.
        List<MasterItem> itemIdList = null;

        if (hairColorChangeList != null)
        {
            itemIdList = hairColorChangeList.CustomizeItemList(false);
        }
        itemIdList = itemIdList ?? new List<MasterItem>();

        return itemIdList;
    }
    //所持していない髪色関連のアイテム
    private List<MasterItem> notHaveHairColorChangeItem()
    {
        List<MasterItem> notHaveList = null;

        if (hairColorChangeList != null)
        {
            notHaveList = hairColorChangeList.NotHaveCustomizeItemList();
        }
        notHaveList = notHaveList ?? new List<MasterItem>();

        return notHaveList;
    }
    #region アップデート
    /// <summary>
    /// 髪色変更のアイコンを更新
    /// </summary>
    private void updateHairColorChangeItemIcon()
    {
        if (UnityUtility.AnyNull(hairColor))
        {
            return;
        }
        var itemIdList = hairColorChangeList.CustomizeItemList(false);
        // The item id is passed only when exactly one item applies. For zero or several items it
        // passes 0, which the cell treats as hidden whatever IsChange returns.
        hairColor.Set(WorldData.PlayerData, itemIdList.Count != 1 ? 0 : itemIdList[0].Id, hairColorChangeList.IsChange());
    }
    #endregion
    #endregion
    #region 髪型、ヒゲ
    // 変更を加えた髪型、ヒゲ関連のアイテム
    private List<MasterItem> getHairStyleChangeItem(bool force = false)
    {
        // Merges the hair style and beard item lists; it returns an empty list rather than null.
        List<MasterItem> itemIdList = null;

        if (!UnityUtility.AnyNull(hairStyleChangeList, beardChangeList))
        {
            itemIdList = UiUtility.Item.MasterItemListMarge(hairStyleChangeList.CustomizeItemList(force), beardChangeList.CustomizeItemList(force));
        }
        itemIdList = itemIdList ?? new List<MasterItem>();

        return itemIdList;
    }
    // 所持していない髪型、ヒゲ関連のアイテム
    private List<MasterItem> notHaveHairStyleChangeItem()
    {
        List<MasterItem> notHaveList = null;

        if (!UnityUtility.AnyNull(hairStyleChangeList, beardChangeList))
        {
            notHaveList = UiUtility.Item.MasterItemListMarge(hairStyleChangeList.NotHaveCustomizeItemList(), beardChangeList.NotHaveCustomizeItemList());
        }
        notHaveList = notHaveList ?? new List<MasterItem>();

        return notHaveList;
    }
    //髪型、もしくはヒゲが変更可能か
    private bool isHairStyleAndBeardChange()
    {
        // True when either list reports that it can change.
        return hairStyleChangeList.IsCanChange() || beardChangeList.IsCanChange();
    }
    #region アップデート
    /// <summary>
    /// 髪型、ヒゲ変更のアイコンを更新
    /// </summary>
    private void updateHairStyleChangeItemIcon()
    {
        if (UnityUtility.AnyNull(barberKit, hairCatalog))
        {
            return;
        }
        // Scans the merged hair style and beard items, and each cell is shown only when its id
        // appears. For example, a list holding only 2500 shows barberKit and hides hairCatalog.
        var itemIdList = getHairStyleChangeItem();
        bool kit = false;
        bool catalog = false;
        foreach (var item in itemIdList)
        {
            kit |= (item.Id == 2500);
            catalog |= (item.Id == 2502);
        }

        // This overload shows each cell with the id configured in the cell, not the id matched
        // above.
        barberKit.Set(WorldData.PlayerData, kit);
        hairCatalog.Set(WorldData.PlayerData, catalog);
    }
    #endregion
    #endregion

    #region 初期化
    /// <summary>
    /// 初期化
    /// </summary>
    #region 眉
    // 変更後のUIを初期化
    private void initializeEyebrow()
    {
        if (UnityUtility.AnyNull(eyebrowChangeList))
        {
            return;
        }
        // Each list starts at the base value and reports picks through this callback, which
        // changes only the working copy.
        eyebrowChangeList.Initialize((uint)baseAppearance.EyeBrow, (data, changeItem, haveItem) =>
        {
            // Unity's overloaded null check makes this false once the component is destroyed, so a
            // late callback does nothing.
            if (this != null)
            {
                // 設定の更新
                appearance.EyeBrow = data.Id;
                updateModel(UpdateFlag.FaceParts);
                updateFaceChangeItemIcon();
            }
        });
    }
    #endregion
    #region 目
    // 変更後のUIを初期化
    private void initializeEyes()
    {
        if (UnityUtility.AnyNull(eyesChangeList))
        {
            return;
        }
        eyesChangeList.Initialize((uint)baseAppearance.Eyes, (data, changeItem, haveItem) =>
        {
            if (this != null)
            {
                // 設定の更新
                appearance.Eyes = data.Id;
                updateModel(UpdateFlag.FaceParts);
                updateFaceChangeItemIcon();
            }
        });
    }
    #endregion
    #region 口
    // 変更後のUIを初期化
    private void initializeMouth()
    {
        if (UnityUtility.AnyNull(mouthChangeList))
        {
            return;
        }
        mouthChangeList.Initialize((uint)baseAppearance.Mouth, (data, changeItem, haveItem) =>
        {
            if (this != null)
            {
                // 設定の更新
                appearance.Mouth = data.Id;
                updateModel(UpdateFlag.FaceParts);
                updateFaceChangeItemIcon();
            }
        });
    }
    #endregion
    #region 肌色
    // 変更後のUIを初期化
    private void initializeSkinColor()
    {
        if (UnityUtility.AnyNull(skinColorChangeList))
        {
            return;
        }
        skinColorChangeList.Initialize((uint)baseAppearance.SkinColor, (data, changeItem, haveItem) =>
        {
            if (this != null)
            {
                // 設定の更新
                appearance.SkinColor = (AppearanceData.SkinColors)data.Id;
                // Skin uses its own flag, which reloads the body texture and face base, instead of
                // FaceParts.
                updateModel(UpdateFlag.Skin);
                updateFaceChangeItemIcon();
            }
        });
    }
    #endregion
    #region 髪色
    // 変更後のUIを初期化
    private void initializeHairColor()
    {
        if (UnityUtility.AnyNull(hairColorChangeList))
        {
            return;
        }
        hairColorChangeList.Initialize((uint)baseAppearance.CustomHairColor, (data, changeItem, haveItem) =>
        {
            if (this != null)
            {
                // 設定の更新
                appearance.CustomHairColor = data.Id;
                // HairColor also redraws the beard; see updateModel.
                updateModel(UpdateFlag.HairColor);
                updateHairColorChangeItemIcon();
            }
        });
    }
    #endregion
    #region 髪型
    // 変更後のUIを初期化
    private void initializeHairStyl()
    {
        if (UnityUtility.AnyNull(hairStyleChangeList))
        {
            return;
        }
        hairStyleChangeList.Initialize((uint)baseAppearance.HairStyle, (data, changeItem, haveItem) =>
        {
            if (this != null)
            {
                // 設定の更新
                appearance.HairStyle = (AppearanceData.HairType)data.Id;
                // Loads the new hair prefab and reapplies the current hair color.
                updateModel(UpdateFlag.HairStyle);
                updateHairStyleChangeItemIcon();
            }
        });
    }
    #endregion
    #region ひげ
    //現在のヒゲ
    AppearanceData.BeardType currentBeard
    {
        // Reads None for anyone who is not an adult male, but the setter writes whatever it is
        // given.
        get { return isEnableBeard ? appearance.CurrentBeard : AppearanceData.BeardType.None; }
        set { appearance.CurrentBeard = value; }
    }
    //男性かつ成人のみヒゲの表示更新ができる
    bool isEnableBeard
    {
        // Depends on target, so it needs Initialize to have stored one.
        get { return target.IsMale && target.IsAdult; }
    }
    //ヒゲ変更の初期化
    private void initializeBeard()
    {
        if (UnityUtility.AnyNull(beardChangeList))
        {
            return;
        }
        beardChangeList.Initialize((uint)baseAppearance.CurrentBeard, (data, changeItem, haveItem) => 
        {
            // Picks are ignored unless beards are enabled for this target.
            if (this != null && isEnableBeard)
            {
                // 設定の更新
                currentBeard = (AppearanceData.BeardType)data.Id;
                updateModel(UpdateFlag.Beard);
                updateHairStyleChangeItemIcon();
            }
        });
        // Hides the beard list for targets who cannot have a beard.
        beardChangeList.Show(isEnableBeard);
    }
    #endregion
    #endregion

    /// <summary>
    /// 変更した否か
    /// </summary>
    /// <returns></returns>
    public bool IsChange()
    {
        // True when any list differs from its start. isFaceChange covers the four face lists and
        // tolerates null ones; the other three lists are called directly.
        return beardChangeList.IsChange() || hairStyleChangeList.IsChange() || hairColorChangeList.IsChange() || isFaceChange();
    }
}
