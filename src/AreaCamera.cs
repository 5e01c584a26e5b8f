/*
 * Positions an area camera relative to a target each frame and applies lighting and weather-effect
 * presets chosen from the player's state, the date and the weather. Position, angle, field of view
 * and clip planes come from AreaCameraSettings, using the zoom set of values while IsZoom is true.
 * Lighting presets are child objects under LightSettings named after Type values, and effect
 * objects are children named after Option values. Initialize stores the settings and applies
 * lighting at once with the camera disabled, and SetTarget enables it. RefleshLightSetting later
 * re-derives the type and reapplies, optionally tweening through iTween callbacks over
 * LightTweenTime.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class AreaCamera : MonoBehaviour
{
    /// <summary>
    /// Each value's name is looked up as a child under LightSettings, so renaming a value needs the
    /// matching child renamed; Dead also turns on the vignette.
    /// </summary>
    public enum Type : int
    {
        Fine,
        Clear,
        Cloudy,
        Evening,
        EveningToNight1,
        EveningToNight2,
        Night,
        Midnight,
        Morning,
        Dead,
        ShadyForest,
        DuskyForest,
        DarkForest,
        ShadyCave,
        DuskyCave,
        DarkCave,
    }

    public enum Mode
    {
        Tracking,   // 通常追従.
        Look,       // 注視.
        Pan,        // パン移動　位置だけ変更.
        Hold,       // 位置と向きを変更
    }

    /// <summary>
    /// Each value's name is looked up as a direct child to activate; if no child is named None,
    /// choosing None hides every effect.
    /// </summary>
    public enum Option : int
    {
        None,
        Firefly,
        Fog,
        Haze,
        Rain,
        Snow,
    }

    /// <summary>
    /// The scene light being driven; the Light components under LightSettings only supply target
    /// values.
    /// </summary>
    Light directionalLight = null;

    AreaCameraSettings settings = null;
    bool isZoom = false;

    new Camera camera = null;
    Type currentType;
    /// <summary>
    /// Starts at None, so if the first computed option is also None, the effect children keep their
    /// authored active states.
    /// </summary>
    Option currentOption = Option.None;
    GameObject target = null;

    public float LightTweenTime = 5.0f;

    /// <summary>
    /// ディレクショナルライトの設定.
    /// </summary>
    public void SetDirectionalLight(Light light)
    {
        directionalLight = light;
    }

    /// <summary>
    /// ズームフラグ.
    /// </summary>
    public bool IsZoom
    {
        get
        {
            return isZoom;
        }
        set
        {
            isZoom = value;
            // Repositions at once, so a zoom switch shows without waiting for the next Update.
            updatePosition();
        }
    }

    /// <summary>
    /// モード.
    /// </summary>
    Mode mode
    {
        get
        {
            // This and the following getters read settings, so Initialize must have run before any
            // positioning.
            return IsZoom ? settings.CameraZoomMode : settings.CameraMode;
        }
    }

    /// <summary>
    /// 距離.
    /// </summary>
    Vector3 distance
    {
        get
        {
            return IsZoom ? settings.CameraZoomDistance : settings.CameraDistance;
        }
    }

    /// <summary>
    /// 角度.
    /// </summary>
    Vector3 angle
    {
        get
        {
            return IsZoom ? settings.CameraZoomAngle : settings.CameraAngle;
        }
    }

    /// <summary>
    /// 視点.
    /// </summary>
    float fieldOfView
    {
        get
        {
            return IsZoom ? settings.CameraZoomFieldOfView : settings.CameraFieldOfView;
        }
    }

    /// <summary>
    /// ニアクリップ面.
    /// </summary>
    float nearClipPlane
    {
        get
        {
            return IsZoom ? settings.CameraZoomNearClipPlane : settings.CameraNearClipPlane;
        }
    }

    /// <summary>
    /// ファークリップ面.
    /// </summary>
    float farClipPlane
    {
        get
        {
            return IsZoom ? settings.CameraZoomFarClipPlane : settings.CameraFarClipPlane;
        }
    }

    /// <summary>
    /// 位置の最小値.
    /// </summary>
    Vector3 positionMin
    {
        get
        {
            return IsZoom ? settings.CameraZoomPositionMin : settings.CameraPositionMin;
        }
    }

    /// <summary>
    /// 位置の最大値.
    /// </summary>
    Vector3 positionMax
    {
        get
        {
            return IsZoom ? settings.CameraZoomPositionMax : settings.CameraPositionMax;
        }
    }

    /// <summary>
    /// 角度の最小値.
    /// </summary>
    Vector3 angleMin
    {
        get
        {
            return IsZoom ? settings.CameraZoomAngleMin : settings.CameraAngleMin;
        }
    }

    /// <summary>
    /// 角度の最大値.
    /// </summary>
    Vector3 angleMax
    {
        get
        {
            return IsZoom ? settings.CameraZoomAngleMax : settings.CameraAngleMax;
        }
    }



    /// <summary>
    /// 現在の状態を取得する.
    /// </summary>
    public Type CurrentType
    {
        get
        {
            return currentType;
        }
    }

    /// <summary>
    /// 有効.
    /// </summary>
    public bool CameraEnabled
    {
        get
        {
            // Depends on camera, which Awake takes from the Camera on the same object.
            return camera.enabled;
        }
        set
        {
            camera.enabled = value;
        }
    }

  

    /// <summary>
    /// 初期化.
    /// </summary>
    void Awake()
    {
        camera = GetComponent<Camera>();
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        updatePosition();
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(Type type, AreaCameraSettings settings)
    {
        this.settings = settings;

        currentType = type;

        // Applied without tweening so that the first look is immediate; the camera stays off until
        // SetTarget supplies a target.
        updateLightSetting(false);

        CameraEnabled = false;
    }

    /// <summary>
    /// ターゲットの設定.
    /// </summary>
    public void SetTarget(GameObject target)
    {
        this.target = target;
        // A null target turns the camera off, and updatePosition then does nothing.
        CameraEnabled = (target != null);
        updatePosition();
    }

    /// <summary>
    /// 位置を更新.
    /// </summary>
    void updatePosition()
    {
        if (CameraEnabled && target != null)
        {
            // During a conversation the camera keeps its last transform and lens values untouched.
            if (WorldData.IsTalk)
            {
                return;
            }
            // Tracking adds the target's x, y and z to the offset, while Pan adds only x and y.
            // With offset (0,5,-10) and target at (3,0,7), Tracking gives (3,5,-3) and Pan gives
            // (3,5,-10).
            if (mode == Mode.Tracking || mode == Mode.Pan)
            {
                Vector3 pos = distance;
                pos.x += target.transform.position.x;
                pos.y += target.transform.position.y;
                if (mode != Mode.Pan)
                {
                    pos.z += target.transform.position.z;
                }
                gameObject.transform.localPosition = pos;
                gameObject.transform.eulerAngles = angle;
            }
            else if (mode == Mode.Look)
            {
                // Look keeps the offset as a fixed local position and only turns to face the
                // target.
                gameObject.transform.localPosition = distance;
                transform.LookAt(target.transform.position);
            }
            else if (mode == Mode.Hold)
            {
                // Hold ignores the target and uses the offset and angle as they are.
                gameObject.transform.localPosition = distance;
                gameObject.transform.eulerAngles = angle;
            }

            // 位置の制限.
            if (Vector3.Distance(positionMin, positionMax) != 0)
            {
                // The position limit is skipped when min and max are the same point; the angle
                // limit that follows always applies.
                gameObject.transform.localPosition = UnityUtility.Range(positionMin, positionMax, gameObject.transform.localPosition);
            }

            // 角度の制限.
            gameObject.transform.eulerAngles = UnityUtility.Range(angleMin, angleMax, gameObject.transform.eulerAngles);
            // Lens values are rewritten on every update, so a zoom change takes effect on the next
            // call.
            camera.fieldOfView = fieldOfView;
            camera.nearClipPlane = nearClipPlane;
            camera.farClipPlane = farClipPlane;
        }
    }

    /// <summary>
    /// ライティングの設定を取得.
    /// </summary>
    /// <returns>カメラの色・リムライト・ビネット.</returns>
    Transform getLightSetting(Type type)
    {
        // For Night the path is LightSettings/Night; a missing child gives null.
        string name = "LightSettings/" + type.ToString();

        Transform transform = this.transform.Find(name);
        if (transform != null)
        {
            return transform;
        }

        return null;
    }

    /// <summary>
    /// ライティングを再設定.
    /// </summary>
    /// <param name="isAnimation">Is animation.</param>
    public void RefleshLightSetting(bool isAnimation)
    {
       
        // The type is recomputed from WorldData on each call; with isAnimation true, changed
        // lights fade over LightTweenTime instead of switching.
        Type nextCameraType = GetCameraType();
        // Nothing is reapplied unless the type or the effect option changes.
        if (currentType != nextCameraType || currentOption != GetOption(nextCameraType))
        {
           
            // 現在の状態を更新.
            currentType = nextCameraType;

            // 再設定.
            updateLightSetting(isAnimation);
        }
    }

    /// <summary>
    /// ライティングを更新.
    /// </summary>
    void updateLightSetting(bool isAnimation)
    {
        // The preset child for the current type; its Light and AmbientLightDefine components hold
        // the values copied or tweened below.
        Transform transform = getLightSetting(currentType);

        // Lighting is only applied once Initialize has stored settings; the effect-object switch
        // further down runs either way.
        if (settings != null)
        {
            if (directionalLight != null)
            {
                // ディレクショナルライト.
                Light directionalLight = transform.GetComponent<Light>();
                // The local variable here is the preset's light and hides the field;
                // this.directionalLight is the scene light that receives the values.
                if (directionalLight != null)
                {
                    if (isAnimation == false)
                    {
                        this.directionalLight.color = directionalLight.color;
                        this.directionalLight.intensity = directionalLight.intensity;
                    }
                    else
                    {
                        // Each differing channel gets its own ValueTo tween on this object, which
                        // calls the named method with each step's value, so the names must match
                        // the tweenValue methods below. Equal channels are left alone.
                        if (this.directionalLight.color.r != directionalLight.color.r)
                        {
                            iTween.ValueTo(gameObject, iTween.Hash("from", this.directionalLight.color.r, "to", directionalLight.color.r, "time", LightTweenTime, "onupdate", "tweenValueLightColorR"));
                        }

                        if (this.directionalLight.color.g != directionalLight.color.g)
                        {
                            iTween.ValueTo(gameObject, iTween.Hash("from", this.directionalLight.color.g, "to", directionalLight.color.g, "time", LightTweenTime, "onupdate", "tweenValueLightColorG"));
                        }

                        if (this.directionalLight.color.b != directionalLight.color.b)
                        {
                            iTween.ValueTo(gameObject, iTween.Hash("from", this.directionalLight.color.b, "to", directionalLight.color.b, "time", LightTweenTime, "onupdate", "tweenValueLightColorB"));
                        }

                        if (this.directionalLight.color.a != directionalLight.color.a)
                        {
                            iTween.ValueTo(gameObject, iTween.Hash("from", this.directionalLight.color.a, "to", directionalLight.color.a, "time", LightTweenTime, "onupdate", "tweenValueLightColorA"));
                        }

                        if (this.directionalLight.intensity != directionalLight.intensity)
                        {
                            iTween.ValueTo(gameObject, iTween.Hash("from", this.directionalLight.intensity, "to", directionalLight.intensity, "time", LightTweenTime, "onupdate", "tweenValueLightIntensity"));
                        }
                    }
                }
            }

           
            // ビネット.
            VignetteAndChromaticAberration settingComponent = GetComponent<VignetteAndChromaticAberration>();
            if (settingComponent != null)
            {
                // The vignette effect is on only for the Dead type and off for all others.
                settingComponent.enabled = (currentType == Type.Dead);
            }

            // An AmbientLightDefine on the preset sets the RenderSettings ambient color and
            // intensity, either instantly or through the tweenValueAmbient methods.
            AmbientLightDefine ambientLightDefine = transform.GetComponent<AmbientLightDefine>();
            if (ambientLightDefine != null) 
            {
                if (isAnimation == false)
                {
                    RenderSettings.ambientLight = ambientLightDefine.LightColor;
                    RenderSettings.ambientIntensity = ambientLightDefine.Intensity;
                } else {
                    if (RenderSettings.ambientLight.r != ambientLightDefine.LightColor.r) {
                        iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.r, "to", ambientLightDefine.LightColor.r, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorR"));
                    }

                    if (RenderSettings.ambientLight.g != ambientLightDefine.LightColor.g) {
                        iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.g, "to", ambientLightDefine.LightColor.g, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorG"));
                    }

                    if (RenderSettings.ambientLight.b != ambientLightDefine.LightColor.b) {
                        iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.b, "to", ambientLightDefine.LightColor.b, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorB"));
                    }

                    if (RenderSettings.ambientLight.a != ambientLightDefine.LightColor.a) {
                        iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientLight.a, "to", ambientLightDefine.LightColor.a, "time", LightTweenTime, "onupdate", "tweenValueAmbientColorA"));
                    }

                    if (RenderSettings.ambientIntensity != ambientLightDefine.Intensity) {
                        iTween.ValueTo(gameObject, iTween.Hash("from", RenderSettings.ambientIntensity, "to", ambientLightDefine.Intensity, "time", LightTweenTime, "onupdate", "tweenValueAmbientIntensity"));
                    }
                }
            }
         
        }

        // Derived from the type just applied, and children are toggled only when it changes. For
        // example, Night in rain with no firefly override gives Rain, activating the child named
        // Rain and deactivating the others.
        Option nextOption = GetOption(currentType);

        if (currentOption != nextOption)
        {
            currentOption = nextOption;
            // Walks every Option value, so exactly the child whose name matches the new option is
            // active afterward.
            foreach (Option option in System.Enum.GetValues(typeof(Option)))
            {
                Transform subTransform = this.transform.Find(option.ToString());
                if (subTransform != null)
                {
                    subTransform.gameObject.SetActive((nextOption == option));
                }
            }
        }
    }

    /// <summary>
    /// Called by iTween by name with each step's value; the null check covers a scene light that
    /// was never set.
    /// </summary>
    void tweenValueLightIntensity(float value)
    {
        if (directionalLight != null)
        {
            directionalLight.intensity = value;
        }
    }

    void tweenValueLightColorR(float value)
    {
        if (directionalLight != null)
        {
            // Color is a struct, so one channel is changed on a copy and written back; the other
            // channels keep whatever their own tweens last set.
            Color tempColor = directionalLight.color;
            tempColor.r = value;
            directionalLight.color = tempColor;
        }
    }

    void tweenValueLightColorG(float value)
    {
        if (directionalLight != null)
        {
            Color tempColor = directionalLight.color;
            tempColor.g = value;
            directionalLight.color = tempColor;
        }
    }

    void tweenValueLightColorB(float value)
    {
        if (directionalLight != null)
        {
            Color tempColor = directionalLight.color;
            tempColor.b = value;
            directionalLight.color = tempColor;
        }
    }

    void tweenValueLightColorA(float value)
    {
        if (directionalLight != null)
        {
            Color tempColor = directionalLight.color;
            tempColor.a = value;
            directionalLight.color = tempColor;
        }
    }

    void tweenValueAmbientColorR(float value)
    {
        // Uses the same copy-and-write-back as the light channels, applied to the global ambient
        // color.
        Color tempColor = RenderSettings.ambientLight;
        tempColor.r = value;
        RenderSettings.ambientLight = tempColor;
    }

    void tweenValueAmbientColorG(float value)
    {
        Color tempColor = RenderSettings.ambientLight;
        tempColor.g = value;
        RenderSettings.ambientLight = tempColor;
    }

    void tweenValueAmbientColorB(float value)
    {
        Color tempColor = RenderSettings.ambientLight;
        tempColor.b = value;
        RenderSettings.ambientLight = tempColor;
    }

    void tweenValueAmbientColorA(float value)
    {
        Color tempColor = RenderSettings.ambientLight;
        tempColor.a = value;
        RenderSettings.ambientLight = tempColor;
    }

    void tweenValueAmbientIntensity(float value)
    {
        RenderSettings.ambientIntensity = value;
    }

    /// <summary>
    /// エフェクトタイプを求める.
    /// </summary>
    static public Option GetOption(Type type)
    {
        // A star day in an area that AreaData accepts as outside shows fireflies, overriding both
        // the type and the weather.
        if (WorldData.SaveData.Today.IsStarDay && AreaData.IsOutsideOption(WorldData.LoadCurrentAreaName))
        {
            return Option.Firefly;
        }

        // Weather effects only appear with these six types; every other type, including Midnight
        // and the cave types, gives None unless the firefly rule applied. For example, Midnight in
        // rain gives None.
        switch (type)
        {
            case Type.Night:
            case Type.Dead:
            case Type.ShadyForest:
            case Type.DuskyForest:
            case Type.DarkForest:
            case Type.Cloudy:
                // Fine, Clear and Cloudy weather leave this switch and end at None.
                switch (WorldData.CurrentWeather)
                {
                    case WeatherData.WeatherType.Rain:
                        return Option.Rain;
                    case WeatherData.WeatherType.Snow:
                        return Option.Snow;
                    case WeatherData.WeatherType.Mist:
                        return Option.Haze;
                    case WeatherData.WeatherType.Fog:
                        return Option.Fog;
                    case WeatherData.WeatherType.ShadyForest:
                        return Option.Haze;
                    case WeatherData.WeatherType.DuskyForest:
                        return Option.Haze;
                    case WeatherData.WeatherType.DarkForest:
                        return Option.Haze;
                    case WeatherData.WeatherType.ShadyCave:
                        return Option.Haze;
                    case WeatherData.WeatherType.DuskyCave:
                        return Option.Haze;
                    case WeatherData.WeatherType.DarkCave:
                        return Option.Haze;
                }
                break;
        }

        return Option.None;
    }

    /// <summary>
    /// カメラの状態を求める.
    /// </summary>
    static public Type GetCameraType()
    {
        // Checked in priority order: the dead view, then indoor areas, then weather and date.
        HumanData playerData = WorldData.PlayerData;


        // デッド.（注目が死ぬ演出）.
        if (playerData != null)
        {
            if (playerData.IsDeadViewPC)
            {
                return Type.Dead;
            }

            // Indoors always reads as Clear, whatever the weather or hour.
            if (AreaData.IsInside(playerData.NowArea))
            {
                return Type.Clear;
            }
        }

        GameDate date = WorldData.SaveData.Today;
        WeatherData.WeatherType weather = WorldData.CurrentWeather;

        switch (weather)
        {
            case WeatherData.WeatherType.Fine:
            case WeatherData.WeatherType.Clear:
            case WeatherData.WeatherType.Cloudy:
            case WeatherData.WeatherType.Rain:
            case WeatherData.WeatherType.Snow:
            case WeatherData.WeatherType.Mist:
            case WeatherData.WeatherType.Fog:
                // A star day outranks the white-night and hour rules for these weathers.
                if (date.IsStarDay)
                {
                    return Type.Midnight;
                }

                // A white night turns the night hour into Evening; an hour value not listed here
                // falls through to the rules below.
                if (date.IsWhiteNight)
                {
                    switch (date.ValueHour)
                    {
                        case GameDate.Hour.Morning: return Type.Morning;
                        case GameDate.Hour.Afternoon: return Type.Clear;
                        case GameDate.Hour.Evening: return Type.Evening;
                        case GameDate.Hour.Night: return Type.Evening;
                    }
                }

                // At night the weather no longer matters among these: the second and third koku
                // give Midnight, and any other gives Night.
                if (date.ValueHour == GameDate.Hour.Night)
                {
                    switch (date.ValueKoku)
                    {
                        case GameDate.Koku.Second:
                        case GameDate.Koku.Third:
                            return Type.Midnight;
                        default:
                            return Type.Night;
                    }
                }
                else
                {
                    // Outside the night hour only Fine and Clear vary by hour; Cloudy, Rain, Snow,
                    // Mist and Fog all give Cloudy, so rain in the afternoon reads as Cloudy.
                    switch (weather)
                    {
                        case WeatherData.WeatherType.Fine:
                        case WeatherData.WeatherType.Clear:
                            switch (date.ValueHour)
                            {
                                case GameDate.Hour.Morning:
                                    return Type.Morning;
                                case GameDate.Hour.Afternoon:
                                    if (weather == WeatherData.WeatherType.Fine)
                                    {
                                        return Type.Fine;
                                    }

                                    return Type.Clear;
                                case GameDate.Hour.Evening:
                                    // The evening hour darkens in two steps: the third koku gives
                                    // EveningToNight1 and the fourth gives EveningToNight2.
                                    switch (date.ValueKoku)
                                    {
                                        case GameDate.Koku.Third:
                                            return Type.EveningToNight1;
                                        case GameDate.Koku.Fourth:
                                            return Type.EveningToNight2;
                                        default:
                                            return Type.Evening;
                                    }
                            }
                            // An hour value not covered above breaks out and ends at the Cloudy
                            // fallback.
                            break;
                        default:
                            return Type.Cloudy;
                    }
                }

                break;
            // Forest and cave weathers map to their own types regardless of date and hour.
            case WeatherData.WeatherType.ShadyForest:
                return Type.ShadyForest;
            case WeatherData.WeatherType.DuskyForest:
                return Type.DuskyForest;
            case WeatherData.WeatherType.DarkForest:
                return Type.DarkForest;
            case WeatherData.WeatherType.ShadyCave:
                return Type.ShadyCave;
            case WeatherData.WeatherType.DuskyCave:
                return Type.DuskyCave;
            case WeatherData.WeatherType.DarkCave:
                return Type.DarkCave;
        }

        return Type.Cloudy;
    }

    /// <summary>
    /// 作成
    /// </summary>
    public static GameObject Create()
    {
        // Loads the camera object by name through ResourceLoad; Initialize must still supply
        // settings before it can be positioned.
        return ResourceLoad.Camera("AreaCamera");
    }
}
