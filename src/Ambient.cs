/*
 * Loads a named audio clip through the asset bundle manager when the component starts, plays it as
 * 2D sound from volume zero, then fades the volume each frame toward a target set by player
 * distance and area. Start records the player's area, and while the player is elsewhere the target
 * is zero. Fading waits until delayVolumeTime has counted down, which only happens on frames where
 * the player's IsView is true. OnDestroy clears isEnable so that a load finishing late is
 * discarded.
 */
using UnityEngine;


/// <summary>
/// 環境音.
/// </summary>
public class Ambient : MonoBehaviour
{
    // 削除フラグ.
    bool isEnable = false;
    /// <summary>
    /// Stays null until the clip has loaded and playback has started; Update and changeVolume do
    /// nothing while it is null.
    /// </summary>
    AudioSource ambientAudio = null;

    // プレイヤーが同じエリアにいるか判定するために使用
    AreaName pcArea;

    /// <summary>
    /// 再生する音の名前
    /// </summary>
    public string AmbientName;

    /// <summary>
    /// 音がフェードをはじめるまでの時間
    /// </summary>
    public float delayVolumeTime = 1;

    /// <summary>
    /// プレイヤーの距離の補正最小値
    /// </summary>
    public float HoseiMin = 18;

    /// <summary>
    /// プレイヤーの距離の補正最大値
    /// </summary>
    public float HoseiMax = 26;

    // プレイヤーの距離
    float distancePlayer
    {
        get
        {
            if (WorldData.PlayerData != null)
            {
                Vector3 posThis = this.transform.position;
                Vector3 posPlayer = WorldData.PlayerData.PointV3;
                return Vector3.Distance(posThis, posPlayer);
            }
            // Without player data the distance reads as HoseiMax, which Update's formula turns
            // into zero volume.
            return HoseiMax;
        }
    }

    // Use this for initialization
    void Start()
    {
        // An empty name leaves isEnable false, so nothing loads and every other method stays
        // inert.
        if (string.IsNullOrEmpty(this.AmbientName))
        {
            return;
        }
        isEnable = true;
        // The area is taken once here, so the sound belongs to the area the player was in when
        // this started.
        pcArea = WorldData.PlayerData.NowArea;

        // 音の読み込み開始.
        GameSystem.Instance.AssetBundleManager.LoadAudio(this.AmbientName, playAmbientDelegate);
    }

    /// <summary>
    /// Ambientの再生パラメータを設定する.
    /// </summary>
    public void Initialize(string name, float delay, float min, float max)
    {
        this.AmbientName = name;
        this.delayVolumeTime = delay;
        this.HoseiMin = min;
        this.HoseiMax = max;
    }

    /// <summary>
    /// 読み込み完了時に呼ばれる再生開始メソッド.
    /// </summary>
    void playAmbientDelegate(Object mainAsset)
    {
        // The isEnable check discards a load that completes after OnDestroy; an asset that is not
        // a clip casts to null, and playAmbient ignores it.
        if (isEnable && mainAsset != null)
        {
            AudioClip clip = mainAsset as AudioClip;

            // 再生関数を呼び出す.
            playAmbient(clip);
        }
    }

    /// <summary>
    /// Ambientを再生する.
    /// </summary>
    void playAmbient(AudioClip clip)
    {
        if (isEnable && clip != null)
        {
            ambientAudio = this.GetComponent<AudioSource>();

            // アンビエントは全体に2Dで聞こえていてほしいので、2Dに設定しておく.
            ambientAudio.spatialBlend = 0f;

            // AudioSourceにロードした音データを設定
            ambientAudio.clip = clip;

            // ボリュームレベル0で再生開始
            ambientAudio.volume = 0;

            // 再生.
            ambientAudio.Play();
        }
    }
    /// <summary>
    /// ボリュームを変更する.
    /// </summary>
    void changeVolume(float vol)
    {
        if (isEnable && ambientAudio != null)
        {
            // Moves at most 0.1 per call, one call per frame, and never overshoots: from 0.25
            // toward 0.3 it adds 0.1 to reach 0.35, then clamps to 0.3. A full fade from 0 to 1
            // takes ten frames.
            if (ambientAudio.volume > vol)
            {
                ambientAudio.volume -= 0.1f;
                if (ambientAudio.volume < vol)
                {
                    ambientAudio.volume = vol;
                }
            }
            else if (ambientAudio.volume < vol)
            {
                ambientAudio.volume += 0.1f;
                if (ambientAudio.volume > vol)
                {
                    ambientAudio.volume = vol;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isEnable && ambientAudio != null)
        {
            HumanData player = WorldData.PlayerData;
            if (player != null)
            {
                // Until the delay runs out, the volume stays at the zero it started at; the
                // countdown only advances on frames where IsView is true.
                if (delayVolumeTime > 0)
                {
                    // 視界が暗くなった
                    if (player.IsView)
                    {
                        delayVolumeTime -= Time.deltaTime;
                    }
                }
                else if (ambientAudio.isPlaying)
                {
                    // 再生中
                    float vol;
                    if (!AreaNameExt.IsEqual(pcArea, player.NowArea))
                    {
                        // 同じエリアじゃない→音を小さくする
                        vol = 0;
                    }
                    else
                    {
                        // With HoseiMin 18 and HoseiMax 26, a distance of 22 gives (22-18)/8 = 0.5
                        // and volume 0.5. Through Clamp01, 18 or closer gives 1 and 26 or farther
                        // gives 0, and the result is then capped by SaveDataInfo.VolumeSE.
                        float rangeMaxHosei = UnityUtility.Range(HoseiMin, HoseiMax, distancePlayer);
                        vol = 1 - Mathf.Clamp01((rangeMaxHosei - HoseiMin) / (HoseiMax - HoseiMin));
                        vol = Mathf.Min(vol, GameSystem.Instance.SaveDataInfo.VolumeSE);
                    }
                   
                    // ボリュームの調整
                    changeVolume(vol);
                }
            }
            else
            {
                // Missing player data silences the sound at once rather than fading it.
                ambientAudio.volume = 0;
            }
        }
    }

    // Destroy.
    void OnDestroy()
    {
        // Clearing the flag first makes a pending load callback drop its clip.
        isEnable = false;
        if (ambientAudio != null)
        {
            ambientAudio.volume = 0;
            ambientAudio.Stop();
            ambientAudio = null;
        }
    }
}
