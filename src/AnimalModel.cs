/*
 * Loads and shows a character model asynchronously. The character prefab, body texture, accessory
 * prefabs and animator controller are each requested from the asset bundle manager. Each
 * completion callback applies its piece to whatever root model exists and clears its own loading
 * flag. Update polls the combined flags and calls the stored loaded delegate once, after all
 * requests are done. While a new model loads, the previous root waits in oldModel and is destroyed
 * only at that point. Named child transforms of the root serve as attach points for weapons,
 * accessories, shadow and effects. Body texture and colors are written to materials found by name
 * on the body renderer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ワールド、イベントキャラクターモデル表示
/// </summary>
public class AnimalModel : MonoBehaviour
{
    /// <summary>
    /// ロード後
    /// </summary>
    /// <param name="model"></param>
    public delegate void LoadedDelegate(GameObject model);

    /// <summary>
    /// 部位
    /// </summary>
    public enum Region
    {
        /// <summary>
        /// Each member's integer value is used as the index into regionModels, whose length is
        /// taken from the number of member names.
        /// </summary>
        RightHand,
        LeftHand,
        RightSlash,
        LeftSlash,
        BackSlash,
        RightBlow,
        LeftBlow,
        BackBlow,
        RightShoot,
        LeftShoot,
        BackShoot,
    }

    /// <summary>
    /// モデルデータ
    /// </summary>
    protected GameObject rootModel = null;
    /// <summary>
    /// The previous root model during a reload, detached from its parent and left as it is until
    /// Update destroys it after the new load completes.
    /// </summary>
    protected GameObject oldModel;
    /// <summary>
    /// Asset bundle name of the character prefab; also used to look up ambient data when the prefab
    /// arrives.
    /// </summary>
    protected string modelName = null;
    /// <summary>
    /// Set before the prefab request and cleared by either completion callback whether or not the
    /// load succeeded.
    /// </summary>
    protected bool isLoadingCharacterPrefab = false;
    /// <summary>
    /// Cache for the "nameplate" child lookup; the search in NamePlateTarget runs only while this
    /// is null.
    /// </summary>
    private Transform namePlateTarget;

    /// <summary>
    /// 部位モデル
    /// </summary>
    protected GameObject[] regionModels = new GameObject[System.Enum.GetNames(typeof(Region)).Length];

    /// <summary>
    /// ロード後デリゲート
    /// </summary>
    protected LoadedDelegate loadedDelegate = null;

    /// <summary>
    /// ルートモデル
    /// </summary>
    public GameObject RootModel { get { return this.rootModel; } }

    /// <summary>
    /// モデルが存在する
    /// </summary>
    public bool IsExistRootModel { get { return this.rootModel != null; } }

    /// <summary>
    /// モデルをセットする
    /// </summary>
    /// <param name="model"></param>
    public void SetRootModel(GameObject model)
    {
        // Passing the current model again does nothing; any other value, null included, destroys
        // the current root first.
        if (this.rootModel != model)
        {
            this.removeRootModel();
            this.rootModel = model;
            // Clearing the cached animator makes the Animator property fetch it again from the new
            // root on next access.
            this.animator = null;
        }
    }

    /// <summary>
    /// 古いモデルを削除
    /// </summary>
    protected void removeOldModel()
    {
        if (oldModel != null)
        {
            // Unity's Destroy takes effect at the end of the frame; the field is nulled at once so
            // the object is not handed out or destroyed twice.
            Destroy(oldModel);
            oldModel = null;
        }
    }

    /// <summary>
    /// モデルを削除
    /// </summary>
    protected void removeRootModel()
    {
        if (this.rootModel != null)
        {
            Destroy(this.rootModel);
            this.rootModel = null;
        }
    }

    /// <summary>
    /// Destroys both the waiting old model and the current root; a stored loaded delegate is left
    /// in place.
    /// </summary>
    public void RemoveModel()
    {
        this.removeOldModel();
        this.removeRootModel();
    }

    /// <summary>
    /// 描画オン・オフ
    /// </summary>
    /// <param name="enabled"></param>
    virtual public void SetEnableModel(bool enabled)
    {
        // Only the body renderer is toggled, not the whole root, so other child objects of the
        // model keep their state.
        var body = this.FindBodyRenderer();
        if (body != null)
        {
            body.enabled = enabled;
        }
        if (this.ShadowTarget != null)
        {
            this.ShadowTarget.gameObject.SetActive(enabled);
        }
        // Each accessory type's attach point has its direct children activated or deactivated.
        foreach (var type in AccessoryTypeExt.Types)
        {
            this.setEnableAccessoryModel(type, enabled);
        }

        // Weapons and other models attached through AddRegionModel follow the same visibility.
        foreach(var model in this.regionModels)
        {
            if(model != null)
            {
                model.SetActive(enabled);
            }
        }
    }

    /// <summary>
    /// ネームプレートターゲットオブジェクト
    /// </summary>
    public Transform NamePlateTarget { get { return (this.rootModel == null) ? null : ((this.namePlateTarget == null) ? (this.namePlateTarget = UnityUtility.FindChild(this.rootModel.transform, "nameplate")) : this.namePlateTarget); } }
    /// <summary>
    /// 上端ターゲットオブジェクト
    /// </summary>
    public Transform TopTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "top"); } }
    /// <summary>
    /// 頭上ターゲットオブジェクト
    /// </summary>
    public Transform OverheadTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "overhead"); } }
    /// <summary>
    /// センターターゲットオブジェクト
    /// </summary>
    public Transform CenterTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "center"); } }
    /// <summary>
    /// 影ターゲットオブジェクト
    /// </summary>
    public Transform ShadowTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "shadow"); } }
    /// <summary>
    /// Returns the first MeshRenderer under the shadow target, such as the one CreateShadow
    /// attaches, or null when there is no root or shadow target.
    /// </summary>
    public MeshRenderer ShadowRenderer { get { var target = this.ShadowTarget;return (target != null)? target.GetComponentInChildren<MeshRenderer>() :null;}}
    /// <summary>
    /// 顔ターゲットオブジェクト
    /// </summary>
    public Transform FaceTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "FaceTarget"); } }
    /// <summary>
    /// メガネターゲットオブジェクト
    /// </summary>
    virtual public Transform GlassTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "GlassTarget"); } }
    /// <summary>
    /// 肩ターゲットオブジェクト
    /// </summary>
    virtual public Transform ShoulderTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "ShoulderTarget"); } }
    /// <summary>
    /// 頭ターゲットオブジェクト
    /// </summary>
    virtual public Transform HeadTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "HeadTarget"); } }
    /// <summary>
    /// 腰ターゲットオブジェクト
    /// </summary>
    virtual public Transform HipTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "HipTarget"); } }
    /// <summary>
    /// 右手ターゲットオブジェクト
    /// </summary>
    public Transform RightHandTarget { get { return (this.rootModel == null) ? null : (UnityUtility.FindChild(this.rootModel.transform, "RightHandTarget") ?? UnityUtility.FindChild(this.rootModel.transform, "R_hand")); } }
    /// <summary>
    /// 左手ターゲットオブジェクト
    /// </summary>
    public Transform LeftHandTarget { get { return (this.rootModel == null) ? null : (UnityUtility.FindChild(this.rootModel.transform, "LeftHandTarget") ?? UnityUtility.FindChild(this.rootModel.transform, "L_hand")); } }
    /// <summary>
    /// 右上から左下用
    /// </summary>
    public Transform RightSlashTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "RightSlashTarget"); } }
    /// <summary>
    /// 左上から右下用
    /// </summary>
    public Transform LeftSlashTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "LeftSlashTarget"); } }
    /// <summary>
    /// 背後上から前方下用
    /// </summary>
    public Transform BackSlashTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "BackSlashTarget"); } }
    /// <summary>
    /// 右打撃用
    /// </summary>
    public Transform RightBlowTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "RightBlowTarget"); } }
    /// <summary>
    /// 左打撃用
    /// </summary>
    public Transform LeftBlowTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "LeftBlowTarget"); } }
    /// <summary>
    /// 背後打撃用
    /// </summary>
    public Transform BackBlowTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "BackBlowTarget"); } }
    /// <summary>
    /// 右射撃用
    /// </summary>
    public Transform RightShootTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "RightShootTarget"); } }
    /// <summary>
    /// 左射撃用
    /// </summary>
    public Transform LeftShootTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "LeftShootTarget"); } }
    /// <summary>
    /// 背後射撃用
    /// </summary>
    public Transform BackShootTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "BackShootTarget"); } }
    /// <summary>
    /// カメラターゲットオブジェクト
    /// </summary>
    public Transform CameraTarget { get { return (this.rootModel == null) ? null : UnityUtility.FindChild(this.rootModel.transform, "CameraTarget"); } }

    /// <summary>
    /// Number 0 or below gives "EffectTarget"; a positive number is appended, so 2 gives
    /// "EffectTarget2".
    /// </summary>
    protected string getEffectTargetName(int no)
    {
        string targetName = "EffectTarget";
        if (no > 0) targetName += no.ToString();
        return targetName;
    }

    /// <summary>
    /// Requires a root model. The whole hierarchy below the root is searched with an exact name
    /// match, and every match is returned in hierarchy order. The result is an empty list when
    /// nothing matches. GetComponentsInChildren without arguments skips inactive objects.
    /// </summary>
    public List<Transform> GetEffectTargets(int no)
    {
        var targetName = this.getEffectTargetName(no);
        var transforms = new List<Transform>();
        foreach(var child in this.rootModel.GetComponentsInChildren<Transform>())
        {
            if(child != null && child.name.Equals(targetName))
            {
                transforms.Add(child);
            }
        }

        return transforms;
    }

    /// <summary>
    /// キャンセルフラグ
    /// </summary>
    protected bool markCancel = false;

    /// <summary>
    /// ロードをキャンセル
    /// </summary>
    public void CancelLoad()
    {
        // Requests already sent are not stopped. The prefab and animator callbacks discard their
        // results while this is set, and Update destroys this object once no load is pending.
        this.markCancel = true;
    }

    /// <summary>
    /// Kept so the prefab callback can apply it after the model arrives; 0 leaves the colors
    /// unchanged, as SetBodyColor ignores it.
    /// </summary>
    protected byte bodyColor = 0;
    /// <summary>
    /// モデルを作成
    /// </summary>
    /// <param name="modelName"></param>
    /// <param name="textureName"></param>
    /// <param name="loadedDelegate"></param>
    public bool CreateModel(string modelName, string textureName, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // A new request clears any earlier cancel mark, so Update will not destroy the object for
        // it.
        this.markCancel = false;
        //古いモデル
        if (this.rootModel != null)
        {
            // Only one old model is kept: an older one still waiting is destroyed before the
            // current root takes its place.
            this.removeOldModel();
            this.oldModel = this.rootModel;
            // The previous root is kept in the scene until Update runs after the new load, so the
            // character does not disappear while loading.
            this.oldModel.transform.parent = null;
            this.rootModel = null;
            this.animator = null;
        }
        this.modelName = modelName;
        this.accessoryData = accessoryData;
        this.bodyColor = bodyColor;
        this.loadedDelegate = loadedDelegate;
        // With a null name nothing is requested and false is returned. The delegate is still
        // stored, so Update calls it on the next frame with the now-null root model.
        if (modelName != null)
        {
            this.isLoadingCharacterPrefab = true;
            // All requests run in parallel and may finish in any order, so each callback writes
            // its result where the other steps can pick it up later.
            GameSystem.Instance.AssetBundleManager.LoadAssetBundle(modelName, AssetBundleManager.FileType.CharacterPrefab, loadCharacterPrefabFinished);
            this.LoadBodyTexture(textureName);
            // The costume comes from costumeId, which only the uint overloads set; with this
            // overload it is whatever id was set last.
            this.LoadAccessoryModel(this.costume, accessoryData);
            return true;
        }
        return false;
    }
    /// <summary>
    /// costumeIdを指定してモデルを作成
    /// </summary>
    /// <param name="costumeId"></param>
    /// <param name="loadedDelegate"></param>
    public bool CreateModel(uint costumeId, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // costumeId and modelName are overwritten even when the costume or its model name is
        // missing and false is returned; the current model is left alone in that case.
        this.costumeId = costumeId;
        this.modelName = (this.costume == null) ? null : this.costume.ModelName;
        return (this.modelName != null)
            && CreateModel(this.modelName, this.costumeTextureName, loadedDelegate, accessoryData, bodyColor);
    }
    /// <summary>
    /// キャラクタープレハブロードアンドインスタンス化終了コールバック
    /// </summary>
    /// <param name="mainAsset"></param>
    virtual protected void loadCharacterPrefabFinished(Object mainAsset)
    {
        // On cancel or a failed load nothing is instantiated, but the flag below is still cleared
        // so Update can finish or destroy the object.
        if (this.markCancel == false && mainAsset != null)
        {
            var model = Instantiate(mainAsset) as GameObject;
            if (model != null)
            {
                // The new root must be set first because body color, texture and accessories all
                // search its hierarchy.
                this.SetRootModel(model);
                this.initializeBodyColor(this.bodyColor);
                // A texture or accessory prefab that arrived before the model was only stored, so
                // it is applied here.
                this.setBodyTexture(this.bodyTexture);
                this.updateAccessoryModel();
                UnityUtility.SetLayer(model, model.layer);
                // May start one more load, which keeps isLoadingModel true until the controller
                // arrives.
                this.loadAnimator();
                AmbientData.CreateAmbients(AmbientData.GetCharacterData(this.modelName), model.transform);
                // The model stays hidden until Update sees every load finished and enables it.
                this.SetEnableModel(false);
            }
        }
        this.isLoadingCharacterPrefab = false;
    }

    protected bool isLoadingAnimator = false;
    protected Animator animator;

    /// <summary>
    /// アニメーター
    /// </summary>
    public Animator Animator { get { if (this.animator == null && this.rootModel != null) this.animator = this.rootModel.GetComponent<Animator>(); return this.animator; } }

    protected void loadAnimator()
    {
        // A prefab that already carries a controller keeps it; a load is only requested when the
        // Animator has none.
        if(this.Animator != null && this.Animator.runtimeAnimatorController == null)
        {
            string animatorName;
            // With no costume record the target is None, which falls to the default, so no
            // controller is loaded.
            switch (this.costumeTarget)
            {
                case CostumeTarget.AdultMale: animatorName = AdultMaleAnimatorName; break;
                case CostumeTarget.AdultFemale: animatorName = AdultFemaleAnimatorName; break;
                case CostumeTarget.ChildMale: animatorName = ChildMaleAnimatorName; break;
                case CostumeTarget.ChildFemale: animatorName = ChildFemaleAnimatorName; break;
                case CostumeTarget.Baby: animatorName = BabyAnimatorName; break;
                case CostumeTarget.Imu: animatorName = ImuAnimatorName; break;
                default: animatorName = null; break;
            }

            if(animatorName != null)
            {
                this.isLoadingAnimator = true;
                GameSystem.Instance.AssetBundleManager.LoadAssetBundle(animatorName, AssetBundleManager.FileType.Animator, loadAnimatorFinished);
            }
        }
    }

    /// <summary>
    /// Asset bundle names of the controllers, one per costume target handled in loadAnimator.
    /// </summary>
    const string AdultMaleAnimatorName = "adult_male_animator";
    const string AdultFemaleAnimatorName = "adult_female_animator";
    const string ChildMaleAnimatorName = "child_male_animator";
    const string ChildFemaleAnimatorName = "child_female_animator";
    const string BabyAnimatorName = "baby_animator";
    const string ImuAnimatorName = "imu_animator";

    /// <summary>
    /// A cancelled load or an asset that is not a RuntimeAnimatorController is ignored, but the
    /// flag is still cleared.
    /// </summary>
    virtual protected void loadAnimatorFinished(Object mainAsset)
    {
        if(this.markCancel == false && mainAsset != null && this.Animator != null)
        {
            var controller = (mainAsset as RuntimeAnimatorController);
            if(controller != null)
            {
                this.Animator.runtimeAnimatorController = controller;
            }
        }
        this.isLoadingAnimator = false;
    }

    /// <summary>
    /// アンビエント削除
    /// </summary>
    public void RemoveAmbients()
    {
        // Each Ambient component found under the active part of the root has its whole GameObject
        // destroyed.
        if (this.rootModel != null)
        {
            var ambients = this.rootModel.GetComponentsInChildren<Ambient>();
            if (ambients != null)
            {
                for (int i = 0; i < ambients.Length; ++i)
                {
                    var ambient = ambients[i];
                    if (ambient != null)
                    {
                        Destroy(ambient.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// モデルを作成
    /// </summary>
    /// <param name="rootModel"></param>
    /// <param name="modelName"></param>
    /// <param name="textureName"></param>
    /// <param name="loadedDelegate"></param>
    public bool CreateEventModel(GameObject rootModel, string modelName, string textureName, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        // The given object becomes a container. The loaded prefab is parented under it, and then
        // rootModel points at the loaded prefab instead.
        this.SetRootModel(rootModel);
        this.modelName = modelName;
        this.loadedDelegate = loadedDelegate;
        this.accessoryData = accessoryData;
        this.bodyColor = bodyColor;
        if (modelName != null)
        {
            this.isLoadingCharacterPrefab = true;
            GameSystem.Instance.AssetBundleManager.LoadAssetBundle(modelName, AssetBundleManager.FileType.CharacterPrefab, loadEventCharacterPrefabFinished);
            this.LoadBodyTexture(textureName);
            this.LoadAccessoryModel(this.costume, accessoryData);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Same costume lookup as the uint CreateModel, with the same early false return when the
    /// costume or its model name is missing.
    /// </summary>
    public bool CreateEventModel(GameObject rootModel, uint costumeId, LoadedDelegate loadedDelegate, AccessoryData accessoryData = null, byte bodyColor = 0)
    {
        this.costumeId = costumeId;
        this.modelName = (this.costume == null) ? null : this.costume.ModelName;
        return (this.modelName != null)
            && CreateEventModel(rootModel, this.modelName, this.costumeTextureName, loadedDelegate, accessoryData, bodyColor);
    }
    /// <summary>
    /// キャラ
    /// </summary>
    /// <param name="mainAsset"></param>
    virtual protected void loadEventCharacterPrefabFinished(Object mainAsset)
    {
        // this != null uses Unity's overloaded equality, which is false once the component has
        // been destroyed. This callback does not check markCancel.
        if (this != null && mainAsset != null)
        {
            var model = Instantiate(mainAsset) as GameObject;
            if (model != null)
            {
                if (this.rootModel != null)
                {
                    // The loaded model is placed at the container's origin with zero local
                    // rotation.
                    model.transform.parent = this.rootModel.transform;
                    model.transform.localPosition = Vector3.zero;
                    model.transform.localEulerAngles = Vector3.zero;
                    // This runs before rootModel switches to the loaded model, so the search
                    // covers the container, which now holds the model as a child.
                    this.initializeBodyColor(this.bodyColor);
                    UnityUtility.SetLayer(model, this.rootModel.layer);
                }
                // The container is not destroyed; it stays as the loaded model's parent. When no
                // container was given, the loaded model stands alone.
                this.rootModel = model;
                this.setBodyTexture(this.bodyTexture);
                this.updateAccessoryModel();
                this.loadAnimator();
                this.SetEnableModel(false);
            }
        }
        this.isLoadingCharacterPrefab = false;
    }

    /// <summary>
    /// True while any of the four kinds of request is pending.
    /// </summary>
    virtual protected bool isLoadingModel { get { return this.isLoadingCharacterPrefab || isLoadingBodyTexture || this.isLoadingAccessory || this.isLoadingAnimator; } }
    /// <summary>
    /// ロード中
    /// </summary>
    public bool IsLoadingModel { get { return this.isLoadingModel || this.loadedDelegate != null; } }
    /// <summary>
    /// ロード終了
    /// </summary>
    public bool IsLoadedModel { get { return !this.IsLoadingModel; } }

    /// <summary>
    /// Update is where completion and cancellation are both detected, by polling the flags each
    /// frame.
    /// </summary>
    void Update()
    {
        if (this.loadedDelegate != null && !this.isLoadingModel && !this.markCancel)
        {
            // The old model is removed only now, so the previous appearance stays until the new
            // one is ready to show.
            this.removeOldModel();
            this.SetEnableModel(true);
            // The field is cleared before the call, so a delegate that starts another load can
            // store a new delegate without it being wiped.
            var func = this.loadedDelegate;
            this.loadedDelegate = null;
            func(this.rootModel);
        }
        // Cancellation waits until every load has finished so no callback lands on a destroyed
        // object; the delegate is then dropped without being called.
        if (this.markCancel && !this.isLoadingModel)
        {
            this.markCancel = false;
            this.loadedDelegate = null;
            this.RemoveAmbients();
            // Destroying the GameObject also removes this component, ending further Update calls.
            Destroy(this.gameObject);
        }
    }

    public GameObject FindBodyModel()
    {
        var renderer = this.FindBodyRenderer();
        return renderer != null ? renderer.gameObject : null;
    }

    /// <summary>
    /// With several skinned renderers, the first one that has a material whose name contains
    /// "bodyMaterial" is returned. Otherwise the first renderer is returned. For example, three
    /// renderers with no body material give renderers[0]. Null is returned only when there is no
    /// root or no skinned renderer.
    /// </summary>
    public SkinnedMeshRenderer FindBodyRenderer()
    {
        if (this.rootModel != null)
        {
            var renderers = this.rootModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (renderers != null && 0 < renderers.Length)
            {
                if (1 < renderers.Length)
                {
                    foreach (var renderer in renderers)
                    {
                        if (findBodyMaterial(renderer, bodyMaterialName))
                            return renderer;
                    }
                }
                return renderers[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Accessories that finish loading after the model use this to match the body's current
    /// visibility.
    /// </summary>
    public bool IsEnabledBodyModel
    {
        get
        {
            var renderer = this.FindBodyRenderer();
            return (renderer != null && renderer.enabled);
        }
    }

    bool isLoadingBodyTexture = false;
    private Texture bodyTexture;

    /// <summary>
    /// The stored texture is reset first, so a texture from an earlier model is not applied to the
    /// new prefab. An empty name starts no request and leaves the flag false.
    /// </summary>
    public void LoadBodyTexture(string textureName)
    {
        this.bodyTexture = null;
        if (!string.IsNullOrEmpty(textureName))
        {
            this.isLoadingBodyTexture = true;
            GameSystem.Instance.AssetBundleManager.LoadAssetBundle(textureName, AssetBundleManager.FileType.CharacterTexture, loadCharacterTextureFinished);
        }
    }

    /// <summary>
    /// Runs even if the model has not arrived; setBodyTexture then only stores the texture for the
    /// prefab callback to apply.
    /// </summary>
    void loadCharacterTextureFinished(Object mainAsset)
    {
        if (this != null && mainAsset != null)
        {
            var texture = (mainAsset as Texture);
            if (texture != null)
            {
                this.setBodyTexture(texture);
            }
        }
        this.isLoadingBodyTexture = false;
    }

    /// <summary>
    /// The texture is stored before the material search, so it survives when no body exists yet.
    /// True is returned only when a body material received it.
    /// </summary>
    bool setBodyTexture(Texture tex)
    {
        if (tex != null)
        {
            this.bodyTexture = tex;
            var material = this.findBodyMaterial(bodyMaterialName);
            if (material != null)
            {
                material.SetTexture("_MainTex", tex);
                return true;
            }
        }
        return false;
    }

    private const string bodyMaterialName = "bodyMaterial";
    protected Material findBodyMaterial(string name)
    {
        return findBodyMaterial(this.FindBodyRenderer(), name);
    }
    /// <summary>
    /// A substring match is used because Unity names material instances with an " (Instance)"
    /// suffix, for example "bodyMaterial (Instance)". Reading renderer.materials gives this
    /// renderer its own material instances, so changes affect only this model.
    /// </summary>
    protected static Material findBodyMaterial(SkinnedMeshRenderer renderer, string name)
    {
        if(renderer != null && renderer.materials != null)
        {
            foreach(var material in renderer.materials)
            {
                if(material != null && material.name.Contains(name))
                {
                    return material;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Name fragment of the material that takes the body color.
    /// </summary>
    private const string colorMaterialName = "colorMaterial";

    public Material FindBodyColorMaterial()
    {
        return this.findBodyMaterial(colorMaterialName);
    }


    bool isExistBodyMaterial(string name)
    {
        return this.findBodyMaterial(name) != null;
    }

    public bool IsExistBodyColorMaterial
    {
        get { return isExistBodyMaterial(colorMaterialName); }
    }

    /// <summary>
    /// The mask comes from the main texture of a MeshRenderer on a child named
    /// "colorMaterialTexture"; null when the root, the child, its renderer or the material is
    /// missing.
    /// </summary>
    Texture bodyColorTexture
    {
        get
        {
            if(this.rootModel != null)
            {
                var colorMaterialTexture = UnityUtility.FindChild(this.rootModel.transform, "colorMaterialTexture");
                if(colorMaterialTexture != null)
                {
                    var meshRenderer = colorMaterialTexture.GetComponent<MeshRenderer>();
                    if(meshRenderer != null && meshRenderer.material != null)
                    {
                        return meshRenderer.material.mainTexture;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Without a color material or a mask texture, neither the mask nor the color is applied.
    /// </summary>
    private void initializeBodyColor(byte bodyColor)
    {
        var material = this.FindBodyColorMaterial();
        if(material != null)
        {
            var maskTexture = this.bodyColorTexture;
            if (maskTexture != null)
            {
                material.SetTexture("_MaskTex", maskTexture);
                this.SetBodyColor(bodyColor);
            }
        }
    }

    /// <summary>
    /// 0 means no change and returns false. A color number with no matching entry still returns
    /// true, because setHairMaterialColor ignores null data.
    /// </summary>
    public bool SetBodyColor(byte bodyColor)
    {
        if(bodyColor != 0)
        {
            var material = this.findBodyMaterial(colorMaterialName);
            if (material != null)
            {
                setHairMaterialColor(material, GetBodyColorData(bodyColor));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entries 0 through 23 are read from the JSON into the shared list.
    /// </summary>
    public const int CountBodyColor = 24;
    static List<HairColorData> bodyColorDatas;
    /// <summary>
    /// The list is static and loaded once for all instances. If the JSON fails to load, it stays
    /// null and loading is tried again on the next call. The lookup matches ColorNo rather than
    /// list position, so a number with no entry gives null.
    /// </summary>
    public static HairColorData GetBodyColorData(int bodyColor)
    {
        if(bodyColorDatas == null)
        {
            var dictionary = ResourceLoad.Json("BodyColor");
            if (dictionary != null)
            {
                bodyColorDatas = new List<HairColorData>();
                for (int i = 0; i < CountBodyColor; ++i)
                {
                    bodyColorDatas.Add(new HairColorData(dictionary, i));
                }
            }
        }
        return (bodyColorDatas != null) ? bodyColorDatas.Find(f => f.ColorNo == bodyColor) : null;
    }

    /// <summary>
    /// Only creates a shadow when the shadow target exists and has no children, so repeated calls
    /// do not stack shadows.
    /// </summary>
    public void CreateShadow(string shadowName)
    {
        var shadow = this.ShadowTarget;
        if (shadow != null && shadow.childCount == 0)
        {
            var model = ResourceLoad.CharacterShadow(shadowName);
            if (model != null)
            {
                model.transform.parent = shadow;
                model.transform.localPosition = Vector3.zero;
                UnityUtility.SetLayer(model, this.rootModel.layer);
            }
        }
    }

    /// <summary>
    /// Writes six shader colors; null data leaves the material as it was. SetBodyColor also uses it
    /// for body colors.
    /// </summary>
    protected static void setHairMaterialColor(Material material, HairColorData data)
    {
        if (data != null)
        {
            material.SetColor("_HairColor", data.HairColor);
            material.SetColor("_HairShadow", data.HairShadow);
            material.SetColor("_AcceColor", data.AcceColor);
            material.SetColor("_AcceShadow", data.AcceShadow);
            material.SetColor("_OptColor", data.OptColor);
            material.SetColor("_OptShadow", data.OptShadow);
        }
    }

    /// <summary>
    /// Returns null while any load is pending, as well as for a missing target, so callers cannot
    /// attach to a hierarchy that is about to change.
    /// </summary>
    virtual public Transform FindRegionTarget(Region region)
    {
        if (!this.isLoadingModel)
        {
            switch (region)
            {
                case Region.RightHand: return this.RightHandTarget;
                case Region.LeftHand: return this.LeftHandTarget;
                case Region.RightSlash: return this.RightSlashTarget;
                case Region.LeftSlash: return this.LeftSlashTarget;
                case Region.BackSlash: return this.BackSlashTarget;
                case Region.RightBlow: return this.RightBlowTarget;
                case Region.LeftBlow: return this.LeftBlowTarget;
                case Region.BackBlow: return this.BackBlowTarget;
                case Region.RightShoot: return this.RightShootTarget;
                case Region.LeftShoot: return this.LeftShootTarget;
                case Region.BackShoot: return this.BackShootTarget;
            }
        }
        return null;
    }

    /// <summary>
    /// When no target is found, for instance during loading, the model is neither attached nor
    /// stored, and stays wherever the caller put it.
    /// </summary>
    public void AddRegionModel(Region region, GameObject model)
    {
        if (model != null)
        {
            var target = this.FindRegionTarget(region);
            if (target != null)
            {
                // Any model already in this slot is destroyed before the new one is stored.
                this.RemoveRegionModel(region, true);
                // The rotation is copied before parenting so the model's world rotation matches
                // the target's.
                model.transform.rotation = target.rotation;
                model.transform.parent = target;
                model.transform.localPosition = Vector3.zero;
                UnityUtility.SetLayer(model, this.rootModel.layer);
                if(region == Region.LeftHand)
                {
                    // The left hand mirrors the model by negating X scale, so (1, 1, 1) becomes
                    // (-1, 1, 1).
                    var scale = model.transform.localScale;
                    scale.x *= -1f;
                    model.transform.localScale = scale;
                }
                this.regionModels[(int)region] = model;
            }
        }
    }

    /// <summary>
    /// With isDestroy false only the reference is dropped; the object stays in the scene under its
    /// target.
    /// </summary>
    public void RemoveRegionModel(Region region, bool isDestroy = true)
    {
        var model = this.regionModels[(int)region];
        if(model != null)
        {
            if (isDestroy) Destroy(model);
            this.regionModels[(int)region] = null;
        }
    }

    /// <summary>
    /// This load is not counted in isLoadingModel, so the weapon can arrive after the loaded
    /// delegate has run. If it arrives while another model load is pending, FindRegionTarget
    /// returns null and the instance is not attached.
    /// </summary>
    public void AddWeaponModel(Region region, string fname)
    {
        if (!string.IsNullOrEmpty(fname))
        {
            GameSystem.Instance.AssetBundleManager.LoadAssetBundle(fname, AssetBundleManager.FileType.WeaponPrefab, mainAsset =>
                {
                    // Stops if this component was destroyed before the asset arrived.
                    if (this == null) return;
                    if (mainAsset != null)
                    {
                        var model = Instantiate(mainAsset) as GameObject;
                        this.addWeaponModel(region, model);
                    }
                });
        }
    }

    /// <summary>
    /// Override point for what happens to an instantiated weapon; by default it goes into the
    /// region slot.
    /// </summary>
    protected virtual void addWeaponModel(Region region, GameObject model)
    {
        if (model != null)
        {
            this.AddRegionModel(region, model);
        }
    }

    /// <summary>
    /// コスチューム
    /// </summary>
    protected uint costumeId;

    /// <summary>
    /// Looked up from the master data on each access, not cached.
    /// </summary>
    protected MasterCostume costume { get { return Master.GetCostumeRecord(this.costumeId); } }

    virtual protected string costumeTextureName { get { return (this.costume == null) ? null : this.costume.TextureName; } }

    protected CostumeTarget costumeTarget { get { return (this.costume == null) ? CostumeTarget.None : this.costume.Target; } }

    /// <summary>
    /// アクセサリー
    /// </summary>
    protected AccessoryData accessoryData;

    /// <summary>
    /// ロード中のフラグ
    /// </summary>
    private bool isLoadingAccessory
    {
        // True while any accessory slot is still waiting for its prefab.
        get 
        {
            foreach(var isLoaded in this.isLoadingAccessoryPrefabs)
            {
                if (isLoaded) return true;
            }
            return false;
        }
    }
    /// <summary>
    /// アクセサリーロード中
    /// </summary>
    private bool[] isLoadingAccessoryPrefabs = new bool[EnumUtility.Length<AccessoryType>()];
    /// <summary>
    /// アクセサリープレハブ
    /// </summary>
    private GameObject[] accessoryPrefabs = new GameObject[EnumUtility.Length<AccessoryType>()];
    /// <summary>
    /// アクセサリープレハブ
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    GameObject getAccessoryPrefab(AccessoryType type)
    {
        // GetOffset maps an accessory type to its index in the per-type arrays.
        return this.accessoryPrefabs[AccessoryTypeExt.GetOffset(type)];
    }
    /// <summary>
    /// アクセサリープレハブ
    /// </summary>
    /// <param name="type"></param>
    /// <param name="prefab"></param>
    void setAccessoryPrefab(AccessoryType type, GameObject prefab)
    {
        this.accessoryPrefabs[AccessoryTypeExt.GetOffset(type)] = prefab;
    }

    /// <summary>
    /// アタッチ先データを見つける
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    Transform findAccessoryTarget(AccessoryType type)
    {
        // Only these four types have attach points; any other type gets null.
        switch (type)
        {
            case AccessoryType.Glass: return this.GlassTarget;
            case AccessoryType.Shoulder: return this.ShoulderTarget;
            case AccessoryType.Head: return this.HeadTarget;
            case AccessoryType.Hip: return this.HipTarget;
        }
        return null;
    }
    bool isExistAccessoryTarget(AccessoryType type)
    {
        return this.findAccessoryTarget(type) != null;
    }
    /// <summary>
    /// アクセサリープレハブロード
    /// </summary>
    /// <param name="accessoryModelName"></param>
    /// <param name="type"></param>
    public void LoadAccessoryPrefab(string accessoryModelName, AccessoryType type)
    {
        // Clearing the stored prefab first keeps updateAccessoryModel from instantiating a
        // previous prefab while the new one loads.
        this.setAccessoryPrefab(type, null);
        string name = accessoryModelName;
        if (!string.IsNullOrEmpty(name))
        {
            this.isLoadingAccessoryPrefabs[AccessoryTypeExt.GetOffset(type)] = true;
            switch (type)
            {
                case AccessoryType.Glass:
                case AccessoryType.Shoulder:
                case AccessoryType.Head:
                case AccessoryType.Hip:
                    GameSystem.Instance.AssetBundleManager.LoadAssetBundle(name, AssetBundleManager.FileType.AccessoryPrefab, delegate(Object mainAsset)
                    {
                        if (this == null) return;
                        this.loadAccessoryPreafabFinished(mainAsset, type);
                    });
                    break;
            }
        }
    }
    /// <summary>
    /// ロード完了
    /// </summary>
    /// <param name="mainAsset"></param>
    /// <param name="type"></param>
    void loadAccessoryPreafabFinished(Object mainAsset, AccessoryType type)
    {
        // The prefab is stored for when the body model arrives later. If the attach point already
        // exists, an instance is made now and matched to the body's visibility. The loading flag
        // is cleared in every case.
        if (mainAsset != null)
        {
            var prefab = mainAsset as GameObject;
            if (prefab != null)
            {
                this.setAccessoryPrefab(type, prefab);
                if (this.findAccessoryTarget(type) != null)
                {
                    this.setAccessoryModel(this.getAccessoryPrefab(type), type);
                    this.setEnableAccessoryModel(type, this.IsEnabledBodyModel);
                }
            }
        }
        this.isLoadingAccessoryPrefabs[AccessoryTypeExt.GetOffset(type)] = false;
    }
    /// <summary>
    /// アクセサリーモデルを設定する
    /// </summary>
    /// <param name="accessoryPrefab"></param>
    /// <param name="type"></param>
    void setAccessoryModel(GameObject accessoryPrefab, AccessoryType type)
    {
        // The instance is made first, then the target's old children are removed, then the new one
        // is parented, so the new instance is not among those destroyed.
        var target = this.findAccessoryTarget(type);
        if (target != null)
        {
            var model = Instantiate(accessoryPrefab) as GameObject;
            if(model != null)
            {
                // RemoveAccessoryModel also clears the stored prefab, so once an instance exists
                // updateAccessoryModel will not create another.
                this.RemoveAccessoryModel(type);
                model.transform.parent = target;
                // The chained assignment sets both local position and local rotation to zero.
                model.transform.localEulerAngles = model.transform.localPosition = Vector3.zero;
                UnityUtility.SetLayer(model, this.rootModel.layer);
            }
        }
    }
    /// <summary>
    /// アクセサリーの有効無効を設定する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="enabled"></param>
    void setEnableAccessoryModel(AccessoryType type, bool enabled)
    {
        var target = this.findAccessoryTarget(type);
        if (target != null)
        {
            // GetComponentInChildren<Transform> returns the target's own transform, and
            // enumerating a Transform visits its direct children.
            foreach(Transform child in target.GetComponentInChildren<Transform>())
            {
                child.gameObject.SetActive(enabled);
            }
        }
    }

    /// <summary>
    /// アクセサリーを更新
    /// </summary>
    void updateAccessoryModel()
    {
        // Only prefabs that arrived before the body model are still stored here; the others were
        // instantiated and cleared already.
        foreach (var type in AccessoryTypeExt.Types)
        {
            var prefab = this.getAccessoryPrefab(type);
            if (prefab != null)
            {
                this.setAccessoryModel(prefab, type);
            }
        }
    }
    /// <summary>
    /// 指定した部位からアクセサリーを削除
    /// </summary>
    /// <param name="type"></param>
    public void RemoveAccessoryModel(AccessoryType type)
    {
        // None has no attach point or array slot and is skipped.
        if(type != AccessoryType.None)
        {
            var target = this.findAccessoryTarget(type);
            if (target != null)
            {
                foreach(Transform child in target.GetComponentInChildren<Transform>())
                {
                    Destroy(child.gameObject);
                }
            }
            this.setAccessoryPrefab(type, null);
        }
    }
    /// <summary>
    /// アクセサリーを設定する
    /// </summary>
    /// <param name="costume"></param>
    /// <param name="accessoryData"></param>
    virtual public void LoadAccessoryModel(MasterCostume costume, AccessoryData accessoryData)
    {
        // Virtual entry point; subclasses can call loadAccessoryModel with a hair update callback.
        this.loadAccessoryModel(costume, accessoryData);
    }

    /// <summary>
    /// Nothing changes when the costume or accessory data is null, and existing accessories remain.
    /// For each type, an accessory is loaded only when the costume shows that type and the equipped
    /// item has a model name. Otherwise any current accessory of that type is removed.
    /// </summary>
    protected void loadAccessoryModel(MasterCostume costume, AccessoryData accessoryData, System.Action hairUpdateCallback = null)
    {
        if (costume != null && accessoryData != null)
        {
            foreach (var type in AccessoryTypeExt.Types)
            {
                if (type == AccessoryType.Head)
                {
                    // Head also refreshes the hair override data; the callback runs only when that
                    // data changed.
                    this.setHairData(costume, accessoryData.GetCurrentEquip(type));
                    if (hairUpdateCallback != null && this.isOverrideHair) hairUpdateCallback();
                }
                if (costume.IsShowAccessory(type))
                {
                    if (accessoryData.GetCurrentEquip(type) != 0)
                    {
                        var modelName = accessoryData.ModelName(type);
                        if (!string.IsNullOrEmpty(modelName))
                        {
                            this.LoadAccessoryPrefab(modelName, type);
                        }
                        else
                        {
                            this.RemoveAccessoryModel(type);
                        }
                    }
                    else
                    {
                        this.RemoveAccessoryModel(type);
                    }
                }
                else
                {
                    this.RemoveAccessoryModel(type);
                }
            }
        }
    }

    /// <summary>
    /// Runs the accessory setup again from the stored costume id and accessory data.
    /// </summary>
    public void ReloadAccessoryModel()
    {
        this.LoadAccessoryModel(this.costume, this.accessoryData);
    }

    /// <summary>
    /// 0 means nothing is equipped or no accessory data is set.
    /// </summary>
    public uint GetCurrentAccessory(AccessoryType aType)
    {
        return (this.accessoryData == null) ? 0 : this.accessoryData.GetCurrentEquip(aType);
    }

    public bool IsSetAccessory(AccessoryType aType)
    {
        return this.GetCurrentAccessory(aType) != 0;
    }

    /// <summary>
    /// 髪の毛オーバーライド情報
    /// </summary>
    protected HairModelOverride.HairData hairData;
    protected bool isOverrideHair = false;

    /// <summary>
    /// Follows item to accessory record (through EffectValue) to hair override by group and costume
    /// target; any missing link gives null. isOverrideHair is true only when the result differs
    /// from the stored data, for example null to a record; the same data again gives false.
    /// </summary>
    protected void setHairData(MasterCostume costume, uint accessoryItemId)
    {
        var itemData = Master.GetItemRecord(accessoryItemId);
        var accessoryData = (itemData != null && itemData.IsAccessory) ? Master.GetAccessoryRecord((uint)itemData.EffectValue) : null;
        var hairData = (accessoryData != null && costume != null && costume.IsShowAccessory(AccessoryType.Head)) ? HairModelOverride.GetData(accessoryData.GroupId, costume.Target) : null;
        this.isOverrideHair = (this.hairData != hairData);
        this.hairData = hairData;
    }
    /// <summary>
    /// Same as the overload above, with the costume looked up by id first.
    /// </summary>
    protected void setHairData(uint costumeId, uint accessoryItemId)
    {
        var costume = Master.GetCostumeRecord(costumeId);
        this.setHairData(costume, accessoryItemId);
    }
}
