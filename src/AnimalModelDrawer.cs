/*
 * Shows a single animal model in a viewport, where buttons can rotate it and poses can be played
 * on it. Initialize resets the viewport and makes sure an AnimalModel component exists on this
 * object. It then asks that component to build the model, either from a costume id or from model
 * and texture names. When the model reports back through animalModelLoaded, the root model is set,
 * the viewport targets it, the rotation buttons are wired, and the stored loaded delegate runs.
 * Model, animator and rotation accessors read through animalModel, so they do nothing or return
 * null until a model exists.
 */
using System;
using UnityEngine;

/// <summary>
/// アニマルModelDrawer.
/// </summary>
public class AnimalModelDrawer : AbstractModelDrawer
{
    /// <summary>
    /// LoadedDelegate
    /// </summary>
    /// <param name="modelDrawer">AnimalModelDrawer</param>
    public delegate void LoadedDelegate(AnimalModelDrawer modelDrawer);

    #region Private
    /// <summary>
    /// ロード完了時通知.
    /// </summary>
    protected AnimalModelDrawer.LoadedDelegate loadedDelegate;

    /// <summary>
    /// アニマルモデル.
    /// </summary>
    protected AnimalModel animalModel;

    /// <summary>
    /// モデル.
    /// </summary>
    private GameObject model { get { return (animalModel != null) ? animalModel.RootModel : null; } }
    #endregion

    #region Public
    /// <summary>
    /// 動物のモデル
    /// </summary>
    public AnimalModel AnimalModel { get { return animalModel; } }
    public GameObject Model { get { return model; } }
    /// <summary>
    /// Null until the AnimalModel component exists.
    /// </summary>
    public Transform ModelFaceTarget { get { return (animalModel != null) ? animalModel.FaceTarget : null; } }

    /// <summary>
    /// ローテーションボタン左.
    /// </summary>
    public LongPressButton LeftRotationButton;

    /// <summary>
    /// ローテーションボタン右.
    /// </summary>
    public LongPressButton RightRotationButton;

    /// <summary>
    /// モデルロード済みフラグ.
    /// </summary>
    public bool IsLoadedModel { get { return (animalModel != null && animalModel.IsLoadedModel); } }

    /// <summary>
    /// アニメーター.
    /// </summary>
    private Animator animator { get { return (animalModel != null) ? animalModel.Animator : null; } }

    /// <summary>
    /// モーションを再生する.
    /// </summary>
    /// <param name="animationName">Animation name.</param>
    /// <param name="layer">Layer.</param>
    public void PlayMotion(string animationName, int layer = -1)
    {
        // Before a model is loaded there is no animator, so the call is silently ignored. The
        // default layer of -1 lets Unity play the first state with that name found in any layer.
        if (animator != null)
        {
            animator.Play(animationName, layer);
        }
    }

    /// <summary>
    /// モーションを停止する.
    /// </summary>
    public void StopMotion()
    {
        if (animator != null)
        {
            // Freezes the current pose by setting playback speed to zero instead of changing the
            // state.
            animator.speed = 0f;
        }
    }

    /// <summary>
    /// ガチャポーズをランダムで取得.
    /// </summary>
    /// <returns>ランダムなガチャポーズ名.</returns>
    public string GetRandomGachaPoseMotionName()
    {
        // Unity's integer Random.Range excludes its upper bound, so this yields GachaPose01
        // through GachaPose11.
        return string.Format("GachaPose{0:D2}", UnityEngine.Random.Range(1, 12));
    }

    /// <summary>
    /// ガチャポーズを再生.
    /// </summary>
    /// <returns>再生したガチャポーズ名.</returns>
    /// <param name="motionName">ガチャポーズ名.</param>
    public string PlayGachaPoseMotion(string motionName)
    {
        PlayMotion(motionName);
        // Returns the name so a caller can replay or record the same pose.
        return motionName;
    }

    /// <summary>
    /// ガチャポーズをランダムで再生.
    /// </summary>
    /// <returns>再生したガチャポーズ名.</returns>
    public string PlayGachaPoseMotion()
    {
        return PlayGachaPoseMotion(GetRandomGachaPoseMotionName());
    }

    /// <summary>
    /// 動物の初期化.
    /// </summary>
    /// <param name="ad">アニマルデータ.</param>
    /// <param name="loadedDelegate">ロード後デリゲート.</param>
    public virtual void Initialize(AnimalData ad, AnimalModelDrawer.LoadedDelegate loadedDelegate = null)
    {
        // Needs both data and a viewport. Otherwise nothing changes, including the stored loaded
        // delegate.
        if ((ad != null) && (ModelViewport != null))
        {
            // Resets the viewport with no target before a new model is built.
            ModelViewport.Initialize(null, 15);
            initModel();
            this.loadedDelegate = loadedDelegate;
            if (ad.ViewCostumeId != 0)
            {
                // A non-zero costume id goes to the costume overload, which repeats the viewport
                // reset and initModel and stores the same delegate.
                this.Initialize(ad.ViewCostumeId, ad.Accessory, ad.BodyColor, loadedDelegate);
            }
            else if(animalModel != null)
            {
                // Without a costume the model is built from the animal's model and texture names.
                // The build reports back through animalModelLoaded.
                animalModel.CreateModel(ad.ModelName, ad.TextureName, animalModelLoaded, ad.Accessory, ad.BodyColor);
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="costumeId">衣装のID.</param>
    /// <param name="accessoryData">アクセサリーデータ.</param>
    /// <param name="bodyColor">body color.</param>
    /// <param name="loadedDelegate">ロード後デリゲート.</param>
    public void Initialize(uint costumeId, AccessoryData accessoryData = null, byte bodyColor = 0, LoadedDelegate loadedDelegate = null)
    {
        if(ModelViewport != null)
        {
            ModelViewport.Initialize(null, 15);

            initModel();

            this.loadedDelegate = loadedDelegate;

            if(animalModel != null)
            {
                animalModel.CreateModel(costumeId, animalModelLoaded, accessoryData, bodyColor);
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="model">モデル.</param>
    protected void initialize(GameObject model)
    {
        // Must run first, because this.model reads animalModel.RootModel, which setModel assigns.
        setModel(model);

        if(this.model != null)
        {
            if(ModelViewport != null)
            {
                ModelViewport.CurrentTarget = this.model.transform;
            }
            // Rotation buttons are wired only once a model exists, because their handlers rotate
            // it.
            initializeRotationButton();
        }
    }

    /// <summary>
    /// アニマルモデルが読み込まれた時.
    /// </summary>
    /// <param name="model">モデル.</param>
    private void animalModelLoaded(GameObject model)
    {
        // Runs before the callback, so the delegate already sees the loaded Model and the viewport
        // target.
        initialize(model);
        if(loadedDelegate != null)
        {
            loadedDelegate(this);
        }
    }

    /// <summary>
    /// モデルを初期化.
    /// </summary>
    protected virtual void initModel()
    {
        if(animalModel == null)
        {
            // Added at most once, then reused by every later Initialize call on this object.
            animalModel = gameObject.AddComponent<AnimalModel>();
        }
    }

    /// <summary>
    /// モデルを設定.
    /// </summary>
    /// <param name="model">モデル.</param>
    protected override void setModel(GameObject model)
    {
        base.setModel(model);
        if(animalModel != null)
        {
            // Keeps AnimalModel's root in sync with the model given to the base class.
            animalModel.SetRootModel(model);
        }
    }

    /// <summary>
    /// モデルを削除.
    /// </summary>
    public override void RemoveModel()
    {
        if(animalModel != null)
        {
            // Removal is delegated to AnimalModel, and the base RemoveModel is not called.
            animalModel.RemoveModel();
        }
    }
    #endregion

    #region Rotation
    private void initializeRotationButton()
    {
        if(LeftRotationButton != null)
        {
            // Handlers are named by string and invoked on this gameObject, so renaming the private
            // rotation or press methods breaks the wiring.
            LeftRotationButton.Initialize(gameObject, "leftRotationButtonPress", "leftRotationModel", 0.02f);
        }
        if(RightRotationButton != null)
        {
            RightRotationButton.Initialize(gameObject, "rightRotationButtonPress", "rightRotationModel", 0.02f);
        }
    }

    /// <summary>
    /// ローテーションボタンをアクティブにする.
    /// </summary>
    /// <param name="isActive">アクティブにするか否か.</param>
    public void RotationButtonSetActive(bool isActive)
    {
        if (LeftRotationButton != null)
        {
            LeftRotationButton.gameObject.SetActive(isActive);
        }
        if (RightRotationButton != null)
        {
            RightRotationButton.gameObject.SetActive(isActive);
        }
    }

    private void leftRotationModel()
    {
        if(model != null)
        {
            // Each call adds 10 degrees around Y. The right-rotation handler subtracts 10, so a
            // long press turns the model step by step.
            var angle = model.transform.eulerAngles + new Vector3(0, 10, 0);
            model.transform.eulerAngles = angle;
        }
    }

    private void rightRotationModel()
    {
        if(model != null)
        {
            var angle = model.transform.eulerAngles + new Vector3(0, -10, 0);
            model.transform.eulerAngles = angle;
        }
    }

    private void leftRotationButtonPress()
    {
        // Played when a rotation press begins, while the repeated rotation steps come from the
        // other handler.
        GameSystem.Instance.AudioManager.PlaySE("se_loop");
    }

    private void rightRotationButtonPress()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_loop");
    }
    #endregion

    /// <summary>
    /// モデルの角度を設定する.
    /// </summary>
    /// <param name="angle">designated angle.</param>
    public void SetAngle(Vector3 angle)
    {
        if (model != null)
        {
            // Overwrites the absolute angle instead of adding to it.
            model.transform.eulerAngles = angle;
        }
    }
}
