/*
 * Lets the user edit a human character's skin color, eyebrows, eyes and mouth, and previews the
 * result on the model drawn by the attached HumanModelDrawer. Initialize reads the starting look
 * from the target's home data or from a save slot and copies it into a working appearance. It then
 * wires each change list so that a selection writes into that copy and refreshes the model and
 * both buttons. DecisionButtonClick writes only the changed parts into the profile, uses up one
 * item and saves. CloseButtonClick first rolls back pending edits and closes only when nothing is
 * left changed. Animals stay paused in Etc mode from Initialize until Close.
 */
using UnityEngine;

//====================================================================================
/// <summary>
/// FaceChangePanel クラス.
/// </summary>
//====================================================================================
[RequireComponent(typeof(HumanModelDrawer))]
public class FaceChangePanel : AbstractPanel
{
    //============================================================
    //■定義.
    //============================================================
    [System.Flags]
    //------------------------------------------------------------
    // モデル更新フラグ.
    //------------------------------------------------------------
    private enum UpdateFlag
    {
        /// <summary>
        /// Bit values that combine with |. For example, resetFaceModel can build FaceParts | Skin =
        /// 0x03 so that one updateModel call redraws both. None (0) makes updateModel apply
        /// nothing.
        /// </summary>
        None        = 0x00,
        FaceParts   = 0x01,
        Skin        = 0x02,
    }

    //============================================================
    //■定義.
    //============================================================
    HumanModelDrawer humanModelDrawer;    // 男女兼用の人モデルを描画するためのクラス.
    /// <summary>
    /// The character whose inventory loses one item when a change is confirmed.
    /// </summary>
    HumanData user;         // ユーザー.
    /// <summary>
    /// Read in both modes: for the child camera, the skin face-base type, the close-button rule and
    /// the home-mode data sources.
    /// </summary>
    HumanData target;       // ターゲット.
    /// <summary>
    /// Zero means home mode, which reads from and writes to the target. Any other value, negative
    /// included, selects a save slot through WorldData.SaveData.
    /// </summary>
    int slotNo;             // スロット番号.
    AccessoryData accessory;// アクセサリーデータ.
    ProfileData.FaceBaseType faceBaseType;  // 表情ベース.
    /// <summary>
    /// The starting look. Each change list is seeded from it, and it is not written to here.
    /// </summary>
    AppearanceData originalAppearance;      // 見た目データ(オリジナル).
    /// <summary>
    /// A separate object built from originalAppearance. The list callbacks edit its fields, and it
    /// is what the preview model is built from and repainted with.
    /// </summary>
    AppearanceData appearance;              // 見た目データ.
    /// <summary>
    /// Starts at the enum's default value. It is cycled by the expression button and set back to
    /// Normal on a rollback.
    /// </summary>
    HumanData.Expression currentExpression; // 現在の表情.

    [Binding("DesicionButton", true)]
    public UIButton DecisionButton;

    [Binding("CloseButton", true)]
    public UIButton CloseButton;

    [Header("【自動設定】.")]
    [Binding("SkinColor", true)]
    public UI.CharacterCustomize.ChangeSkinColorList skinColorChangeList = new UI.CharacterCustomize.ChangeSkinColorList();
    [Binding("Eyebrow", true)]
    public UI.CharacterCustomize.ChangeEyebrowList eyebrowChangeList = new UI.CharacterCustomize.ChangeEyebrowList();
    [Binding("Eyes", true)]
    public UI.CharacterCustomize.ChangeEyesList eyesChangeList = new UI.CharacterCustomize.ChangeEyesList();
    [Binding("Mouth", true)]
    public UI.CharacterCustomize.ChangeMouthList mouthChangeList = new UI.CharacterCustomize.ChangeMouthList();

    /// <summary>
    /// Gate read by updateModel. resetFaceModel clears it while the four lists are reset, so any
    /// model update requested during the resets is skipped. It then sets it again and applies one
    /// combined update.
    /// </summary>
    bool updateFaceModelFlag = true;

    //------------------------------------------------------------
    /// <summary>
    /// モデルを取得.
    /// </summary>
    //------------------------------------------------------------
    HumanModel model
    {
        get { return humanModelDrawer.HumanModel; }
    }
    //------------------------------------------------------------
    /// <summary>
    /// スロットかどうか.
    /// </summary>
    //------------------------------------------------------------
    bool isSlot
    {
        // Any nonzero slot number counts as a slot, so every derived property below switches
        // source on this test.
        get { return slotNo != 0; }
    }
    //------------------------------------------------------------
    /// <summary>
    /// 衣装IDを取得.
    /// </summary>
    //------------------------------------------------------------
    uint costumeId
    {
        // Recomputed on every access, so it reflects the current save-slot or room data at the
        // moment the skin texture is rebuilt.
        get { return isSlot ? WorldData.SaveData.GetSlotCostumeId(slotNo) : target.RoomCostumeId; }
    }
    //------------------------------------------------------------
    /// <summary>
    /// 衣装マスターデータを取得.
    /// </summary>
    //------------------------------------------------------------
    MasterCostume costume
    {
        // Looked up again on each access from costumeId. updateModel uses its TextureName to build
        // the body texture name.
        get { return Master.GetCostumeRecord(costumeId); }
    }
    //------------------------------------------------------------
    /// <summary>
    /// 顔パーツタイプを取得.
    /// </summary>
    //------------------------------------------------------------
    ProfileData.FacePartsType facePartsType
    {
        // Also read fresh on each access. It is passed both when the model is first built and on
        // each face-parts repaint.
        get { return isSlot ? WorldData.SaveData.GetSlotFacePartsType(slotNo) : target.GetFacePartsType; }
    }
    //------------------------------------------------------------
    /// <summary>
    /// モデルの表示有効化/無効化Ｚ.
    /// </summary>
    /// <param name="enabled">表示するかどうか.</param>
    //------------------------------------------------------------
    void setEnabledModel(bool enabled)
    {
        if (humanModelDrawer != null) { humanModelDrawer.enabled = enabled; }
    }
    //------------------------------------------------------------
    /// <summary>
    /// 生成時の処理.
    /// </summary>
    //------------------------------------------------------------
    void Awake()
    {
        // 取得.
        humanModelDrawer = GetComponent<HumanModelDrawer>();
    }

    //------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="user">操作ユーザー.</param>
    /// <param name="target">キャラクター.</param>
    /// <param name="slotNo">スロットナンバー(0:ホーム).</param>
    /// <param name="closeDelegate">閉じた時に実行するデリゲート.</param>
    //------------------------------------------------------------
    public void Initialize(
        HumanData user,
        HumanData target,
        int slotNo = 0,
        AbstractPanel.CloseDelegate closeDelegate = null
        )
    {
        initialize();

        //==============================
        // アイテム名を取得.
        //==============================
        MasterItem masterItem = Master.GetItemRecord( 2501 );
        // A missing item record gives a single-space title instead of a null name.
        string itemName = ( masterItem == null ? " " : masterItem.Name );
        addCommonParts( itemName, true, true );
        // Pairs with ResumeAllAnimals in Close, which uses the same Etc mode.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        //==============================
        // セットアップ.
        //==============================
        this.user = user;
        this.target = target;
        this.slotNo = slotNo;
        this.closeDelegate = closeDelegate;
        // Home mode takes the look from the target, and slot mode takes it from the save slot. The
        // slot path still reads target further down, so target must be passed in both modes.
        originalAppearance  = !isSlot ? target.Appearance : WorldData.SaveData.GetSlotAppearance(slotNo);
        // The working copy is a new object, so assigning its fields leaves originalAppearance's
        // fields as they were until the user confirms.
        appearance          = new AppearanceData(originalAppearance);
        faceBaseType        = !isSlot ? target.GetFaceBaseType : WorldData.SaveData.GetSlotFaceBaseType(slotNo);
        accessory           = !isSlot ? target.Accessory : WorldData.SaveData.GetSlotAccessory(slotNo);

        // Child targets get their own camera direction and a field of view of 5 for the preview.
        if (target.IsChild)
        {
            humanModelDrawer.ModelViewport.CameraDirection = new Vector3(0, 1.2f, 7.6f);
            humanModelDrawer.ModelViewport.CameraFieldOfView = 5;
        }

        //==============================
        // モデルの初期化.
        //==============================
        humanModelDrawer.Initialize(appearance, costumeId, accessory, faceBaseType, facePartsType, modelLoaded);
        addNowLoadingPanel();

        // Reopens the gate in case an earlier rollback on this instance left it cleared.
        updateFaceModelFlag = true;

        //==============================
        // 顔つくりの初期化.
        //==============================
        initializeSkinColor();
        initializeEyebrow();
        initializeEyes();
        initializeMouth();

        //==============================
        // ボタンの更新.
        //==============================
        updateDecisionButton();
        updateCloseButton();
    }

    //------------------------------------------------------------
    /// <summary>
    /// 顔に変更があったかどうか.
    /// </summary>
    //------------------------------------------------------------
    bool isFaceChange()
    {
        // True as soon as any one of the four lists reports a change. For example, a new mouth
        // alone enables the decision button and relabels the close button.
        return skinColorChangeList.IsChange() ||
               eyebrowChangeList.IsChange() ||
               eyesChangeList.IsChange() ||
               mouthChangeList.IsChange();
    }

    //------------------------------------------------------------
    /// <summary>
    /// モデルがロードされた時に実行されるデリゲート.
    /// </summary>
    /// <param name="amd">アニマルモデルドロワー.</param>
    //------------------------------------------------------------
    void modelLoaded(AnimalModelDrawer amd)
    {
        //==============================
        // 待機中のパネルを削除する.
        //==============================
        removeNowLoadingPanel();
    }

    //------------------------------------------------------------
    /// <summary>
    /// モデルを更新.
    /// </summary>
    /// <param name="flag">更新フラグ.</param>
    //------------------------------------------------------------
    void updateModel(UpdateFlag flag)
    {
        // Skipped while resetFaceModel is resetting the lists.
        if (!updateFaceModelFlag) return;

        //==============================
        // 顔パーツを反映.
        //==============================
        if ((flag & UpdateFlag.FaceParts) != 0)
        {
            // The current expression is passed for all three expression arguments. This redraws
            // eyebrows, eyes and mouth from the working appearance.
            model.SetFacePartsTexture(appearance, facePartsType, currentExpression, currentExpression, currentExpression);
        }

        //==============================
        // スキン色を反映.
        //==============================
        if ((flag & UpdateFlag.Skin) != 0)
        {
            // The body texture name is derived from the current costume's texture name combined
            // with the chosen skin color.
            string textureName = HumanModel.GetBodyTextureName(costume.TextureName, appearance.SkinColor);

            model.LoadBodyTexture(textureName);
            // A human target with a profile supplies its own face-base type. In every other case
            // Normal is used, with the newly chosen skin color.
            model.SetFaceBaseTexture(target != null && target.IsHuman && target.Profile != null ? target.Profile.GetFaceBaseType : ProfileData.FaceBaseType.Normal, appearance.SkinColor);
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 顔の外見をリセット.
    /// </summary>
    //------------------------------------------------------------
    void resetFaceModel()
    {
        // Closing the gate before the resets means the model is redrawn once, by the updateModel
        // call at the end.
        updateFaceModelFlag = false;

        UpdateFlag flag = UpdateFlag.None;

        // The flags are built before the Reset calls, while IsChange still reflects the edits
        // being thrown away. For example, if only the eyes were edited, flag is FaceParts and the
        // body texture is not reloaded.
        flag |= (eyebrowChangeList.IsChange() || eyesChangeList.IsChange() || mouthChangeList.IsChange()) ? UpdateFlag.FaceParts : UpdateFlag.None;
        flag |= (skinColorChangeList.IsChange()) ? UpdateFlag.Skin : UpdateFlag.None;

        skinColorChangeList.Reset();
        eyebrowChangeList.Reset();
        eyesChangeList.Reset();
        mouthChangeList.Reset();

        updateFaceModelFlag = true;
        // Applies only the parts that had been edited.
        updateModel(flag);
    }

    //------------------------------------------------------------
    /// <summary>
    /// モデルと決定ボタン、キャンセルボタンを更新.
    /// </summary>
    /// <param name="flag">更新フラグ.</param>
    //------------------------------------------------------------
    void updateModelAndButton(UpdateFlag flag)
    {
        // Model first, then both buttons, since a selection can change whether anything differs
        // from the original.
        updateModel(flag);
        updateDecisionButton();
        updateCloseButton();
    }

    //============================================================
    // イベントリスナー.
    //============================================================
    //------------------------------------------------------------
    /// <summary>
    /// 表情変更ボタンをクリック.
    /// </summary>
    //------------------------------------------------------------
    public void ExpressionChangeButtonClick()
    {
        // Steps to the next expression and wraps to 0 once it reaches the member count. For
        // example, with three members 2 becomes 3, which is not below 3, so it wraps to 0.
        int newExpression = (int)currentExpression + 1;
        newExpression = (newExpression < EnumUtility.Length<HumanData.Expression>()) ? newExpression : 0;
        changeExpression((HumanData.Expression)newExpression);
        playSE("se_switch");
    }
    void changeExpression(HumanData.Expression expression)
    {
        currentExpression = expression;
        // An expression change repaints only the face parts and leaves the skin texture alone.
        updateModel(UpdateFlag.FaceParts);
    }

    //============================================================
    // 顔つくり.
    //============================================================
    //------------------------------------------------------------
    /// <summary>
    /// スキン色変更リストを初期化.
    /// </summary>
    //------------------------------------------------------------
    void initializeSkinColor()
    {
        // A list left unbound is never initialized, so it gets no selection callback.
        if (!UnityUtility.AnyNull(skinColorChangeList))
        {
            skinColorChangeList.Initialize(
                (uint)originalAppearance.SkinColor,
                (data, changeItem, haveItem) =>
                {
                    // Unity's overloaded equality makes this false once the panel is destroyed, so
                    // a late selection after Close does not touch it.
                    if (this != null)
                    {
                        // The list item's Id is cast directly to the SkinColors enum.
                        appearance.SkinColor = (AppearanceData.SkinColors)data.Id;
                        updateModelAndButton(UpdateFlag.Skin);
                    }
                }
            );
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 眉変更リストを初期化.
    /// </summary>
    //------------------------------------------------------------
    void initializeEyebrow()
    {
        if (!UnityUtility.AnyNull(eyebrowChangeList))
        {
            eyebrowChangeList.Initialize(
                (uint)originalAppearance.EyeBrow,
                (data, changeItem, haveItem) =>
                {
                    if (this != null)
                    {
                        // Eyebrow, eye and mouth selections all store the item Id and request only
                        // a face-parts repaint.
                        appearance.EyeBrow = data.Id;
                        updateModelAndButton(UpdateFlag.FaceParts);
                    }
                }
            );
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 目変更リストを初期化.
    /// </summary>
    //------------------------------------------------------------
    void initializeEyes()
    {
        if (!UnityUtility.AnyNull(eyesChangeList))
        {
            eyesChangeList.Initialize(
                (uint)originalAppearance.Eyes,
                (data, changeItem, haveItem) =>
                {
                    if (this != null)
                    {
                        appearance.Eyes = data.Id;
                        updateModelAndButton(UpdateFlag.FaceParts);
                    }
                }
            );
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 口変更リストを初期化.
    /// </summary>
    //------------------------------------------------------------
    void initializeMouth()
    {
        if (!UnityUtility.AnyNull(mouthChangeList))
        {
            mouthChangeList.Initialize(
                (uint)originalAppearance.Mouth,
                (data, changeItem, haveItem) =>
                {
                    if (this != null)
                    {
                        appearance.Mouth = data.Id;
                        updateModelAndButton(UpdateFlag.FaceParts);
                    }
                }
            );
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 決定ボタンを更新.
    /// </summary>
    //------------------------------------------------------------
    void updateDecisionButton()
    {
        // Enabled only while at least one list differs, so confirming requires some change.
        if (DecisionButton != null) DecisionButton.isEnabled = isFaceChange();
    }

    //------------------------------------------------------------
    /// <summary>
    /// 決定ボタンをクリック.
    /// </summary>
    //------------------------------------------------------------
    public void DecisionButtonClick()
    {
        // Checked again at click time, so a click with nothing changed does nothing.
        if (isFaceChange())
        {
            playSE("se_ok");

            //=====================================
            // ホームではプレイヤーの見た目を直接変更、スロットではスロットの見た目を変更.
            //=====================================
            ProfileData profile = isSlot ? WorldData.SaveData.GetSlotPC(slotNo).Prof : target.Profile;
            // Only the parts whose list reports a change are written. Untouched parts keep their
            // profile values.
            if (skinColorChangeList.IsChange()) { profile.ChangeSkinColor(appearance.SkinColor); }
            if (eyebrowChangeList.IsChange())   { profile.ChangeEyebrow(appearance.EyeBrow); }
            if (eyesChangeList.IsChange())      { profile.ChangeEyes(appearance.Eyes); }
            if (mouthChangeList.IsChange())     { profile.ChangeMouth(appearance.Mouth); }
            // スロットはセーブデータと一緒に保存される.
            if (isSlot) { WorldData.SaveData.IsChanged = true; }

            // Only a home character that is on screen needs its model rebuilt for the new look to show.
            if (!isSlot && target.IsView)
            {
                // The model is reloaded first, and the hand item is then updated on it.
                target.HumanObject.ReloadModel();
                target.HumanObject.UpdateHandItem();
            }
            
            // Uses up one of the same item whose name titled this panel.
            user.AddItem(2501, -1, false);

            //=====================================
            // 簡易セーブせず強制ではPCにセーブしてしまう.
            //=====================================
            WorldData.SetDisableSimleSavePC();
            // Saves right away after the changes are written, before the panel closes.
            WorldData.SavePC();

            //=====================================
            // 閉じる.
            //=====================================
            Close();
        }
    }

    //============================================================
    // 閉じるボタン.
    //============================================================
    //------------------------------------------------------------
    /// <summary>
    /// 閉じるボタンを更新.
    /// </summary>
    //------------------------------------------------------------
    void updateCloseButton()
    {
        if (CloseButton != null)
        {
            // Enabled in slot mode or when the target is the player. Otherwise the button stays
            // disabled, whether or not anything has changed.
            bool enabled = isSlot || target.IsPlayer;
            CloseButton.isEnabled = enabled;

            var label = CloseButton.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                // With pending edits the label offers to revoke. With none it offers to close,
                // matching what CloseButtonClick will do.
                label.text = isFaceChange() ? SystemText.Revoke.GetText() : SystemText.Close.GetText();
            }
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 閉じるボタンをクリック.
    /// </summary>
    //------------------------------------------------------------
    public override void CloseButtonClick()
    {
        // The first click with pending edits rolls them back and keeps the panel open. A second
        // click, with nothing changed, closes it through the base class.
        if (isFaceChange())
        {
            resetFaceModel();

            // 無表情に戻す.
            if (currentExpression != HumanData.Expression.Normal) changeExpression(HumanData.Expression.Normal);

            playSE("se_cancel");
        }
        else
        {
            base.CloseButtonClick();
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// 閉じる.
    /// </summary>
    //------------------------------------------------------------
    public override void Close()
    {
        //==============================
        // メモリ解放.
        //==============================
        if (model != null) { Destroy(model); }

        // Pairs with the pause in Initialize. This runs whether the panel closes after confirming
        // or through the close button.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

        //==============================
        // 閉じる.
        //==============================
        base.Close();
    }
}
