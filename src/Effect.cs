/*
 * Runs a named visual effect on an empty host object and removes it after a set time. Create adds
 * an Effect to a new GameObject, and Initialize looks up the MasterEffect record by name.
 * Initialize then loads the prefab either from Resources at once or through the asset bundle
 * manager, which later calls back into effectLoaded. effectCreated places the loaded object under
 * the host and adds a fade-out and a sound effect, using values from the record. The isDestoied
 * flag, set by Update's timeout and by OnDestroy, makes a late load callback do nothing once the
 * host is gone.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクトを再生し、一定時間で削除する
/// </summary>
public class Effect : MonoBehaviour
{
	/// <summary>
	/// 再生エフェクト情報
	/// </summary>
	private MasterEffect master;

	/// <summary>
	/// 自動で消すときのフェードアウト時間
	/// </summary>
	const float fadeOutDuration = 0.5f;

	/// <summary>
	/// エフェクト再生時間の経過カウンタ
	/// </summary>
	private	float timer;

	/// <summary>
	/// 破棄済み
	/// </summary>
	private bool isDestoied = false;

	/// <summary>
	/// 多言語対応対象ファイル
	/// </summary>
	private List<string> bilingualFileList = new List<string>()
	{
		"ef_call"
		, "ef_meal_1"
		, "ef_meal_2"
		, "ef_meal_3"
		, "ef_meal_4"
		, "ef_meal_5"
		, "ef_meal_6"
	};
	
	/// <summary>
	/// エフェクトの大きさ
	/// </summary>
	public float scale = 1.0f;

	/// <summary>
	/// エフェクト再生時間
	/// </summary>
	private float duration
	{
		// With no master record the duration is 0, which Update treats as "never remove by
		// itself"; the host then stays until something else destroys it.
		get { return (master == null) ? (0f) : (master.Duration); }
	}

	/// <summary>
	/// 親から与えるエフェクトかどうか
	/// </summary>
	public bool IsChild
	{
		get { return (master != null) && master.IsChild; }
	}

	/// <summary>
	/// 再生時間経過で自動的にフェードアウトするかどうか
	/// </summary>
	public bool IsFadeOut
	{
		get { return (master != null) && master.IsFadeOut; }
	}

	/// <summary>
	/// 再生するサウンドSE名
	/// </summary>
	private string se
	{
		get { return (master == null) ? (null) : (master.SE); }
	}

	/// <summary>
	/// 再生するサウンドSE遅延開始時間
	/// </summary>
	private float seDelay
	{
		get { return (master == null) ? (0f) : (master.SeDelay); }
	}

	/// <summary>
	/// 再生終了待ちタイマー
	/// </summary>
	public float Timer
	{
		get { return timer; }
	}


	/// <summary>
	/// 再生時間の更新と経過で自発的に自分が削除される
	/// </summary>
	private void Update()
	{
		// Time only counts while the duration is positive. For example, with a duration of 2.0 at
		// 60 frames per second, the host is destroyed after about 120 frames.
		if (!isDestoied && 0f < duration)
		{
			timer += Time.deltaTime;
			if (duration <= timer)
			{
				// The flag is set before Destroy because Unity destroys the object at the end of
				// the frame; any asset that arrives in between is then not attached.
				isDestoied = true;
				Destroy(gameObject);
			}
		}
	}


	/// <summary>
	/// 破棄予約
	/// </summary>
	private void OnDestroy()
	{
		// This also covers destruction from outside, such as a parent being destroyed or PreLoad,
		// so a pending asset bundle callback will not instantiate into a dead host.
		isDestoied = true;
	}


	/// <summary>
	/// 指定のエフェクトを生成する
	/// </summary>
	public static Effect Create(string effectName, int layer = 10, Transform parent = null)
	{
		// A null name returns null without creating any GameObject.
		if (effectName != null)
		{
			GameObject go = new GameObject(effectName);
			if (go != null)
			{
				Effect effect = go.AddComponent<Effect>();
				if (effect != null)
				{
					// Initialize runs right after AddComponent, so master is set before the first
					// Update can count time against the duration.
					effect.Initialize(effectName, layer, parent);

					return (effect);
				}
			}
		}

		return (null);
	}


	/// <summary>
	/// 指定のエフェクトをプリロードする
	/// </summary>
	public static void PreLoad(string effectName, int layer = 10)
	{
		if (effectName != null)
		{
			GameObject go = new GameObject(effectName);
			if (go != null)
			{
				Effect effect = go.AddComponent<Effect>();
				if (effect != null)
				{
					effect.Initialize(effectName, layer, null);
					// The load has already been started by Initialize, and destroying the host
					// leaves nothing in the scene. OnDestroy then makes a later asset bundle
					// callback ignore the asset.
					Destroy(go);
				}
			}
		}
	}


	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="effectName"></param>
	/// <param name="parent"></param>
	public void Initialize(string effectName, int layer = 10, Transform parent = null)
	{
		// Reset so that a component that is initialized again will accept loaded assets.
		isDestoied = false;

		// When the table is absent or no record has this exact name, master stays null. The effect
		// then has no timeout, no fade and no sound.
		master = (Master.Effect == null) ? (null) : (Master.Effect.Find(
			delegate(MasterEffect f) { return (effectName.Equals(f.Name)); }
		));
		string _effectName = effectName;
		// Resourcesから読み込むとき、多言語対応であれば、言語フォルダから該当ファイルを取る
		if (bilingualFileList.Contains(effectName)) {
			// The suffix is added only to the load name for listed effects; for example
			// "ef_meal_1" becomes "ef_meal_1" plus LanguageSettings.ResourceFooter. The master
			// lookup above still uses the plain name.
			_effectName += LanguageSettings.ResourceFooter;
		}

		// Resourceから読み出す
		GameObject effectPrefab = ResourceLoad.Effect(_effectName);
		// On the Resources path the child is attached at once. On the asset bundle path it is
		// attached later, after the layer and parent settings below have already been applied to
		// the host.
		if (effectPrefab != null)
			effectCreated(effectPrefab);
		// AssetBundleから読み出す
		else
			GameSystem.Instance.AssetBundleManager.LoadEffectPrefab(_effectName, effectLoaded);

		// レイヤー設定
		UnityUtility.SetLayer(gameObject, layer);

		// 親のエフェクト
		if (IsChild && (parent != null))
		{
			// The host is moved under the given parent only when the record marks it as a child
			// effect. Zeroing the local position and rotation puts it on the parent's origin.
			name = effectName;
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localEulerAngles = Vector3.zero;
		}
	}


	/// <summary>
	/// アセットがロードできたらコールされる
	/// </summary>
	/// <param name="mainAsset"></param>
	void	effectLoaded( Object mainAsset )
	{
        // Comparing this with null uses Unity's check for destroyed objects, which catches a
        // callback that arrives after the component has been destroyed.
        if (this != null && !isDestoied)
        {
            // ロードが成功してたらオブジェクト化する
            if (mainAsset != null)
            {
                // The cast with "as" yields null when the asset is not a GameObject, and then
                // nothing is attached.
                GameObject go = Instantiate(mainAsset) as GameObject;
                if (go != null)
                {
                    effectCreated(go);
                }
            }
        }
	}

	/// <summary>
	/// GameObject化した後のエフェクトの処理
	/// </summary>
	/// <param name="go"></param>
	private void effectCreated(GameObject go)
	{
		// 破棄済み
		if (go == null || this == null || isDestoied)
			return;

		// The child sits at the host's origin, so moving or parenting the host carries the effect
		// with it.
		go.transform.parent = this.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;

		// 親と同じレイヤーにする
		UnityUtility.SetLayer(go, this.gameObject.layer);

		// フェードアウトの演出
		if (IsFadeOut)
		{
			FadeoutEffect fadeout = go.AddComponent<FadeoutEffect>();
			if (fadeout != null)
			{
				fadeout.Time = UnityUtility.Range(0f, fadeOutDuration, duration);
				// The delay is the part of the duration left after the fade time, so the fade ends
				// exactly at the duration. For example, a fade time of 0.5 with a duration of 2
				// gives a delay of 1.5.
				fadeout.Delay = duration - fadeout.Time;
			}
		}

		// SEを再生する
		if (!string.IsNullOrEmpty(se))
		{
			// The sound component goes on the host rather than the loaded child, so it is
			// destroyed together with the host when the timeout fires.
			AudioSystemPlaySE audio = this.gameObject.AddComponent<AudioSystemPlaySE>();
			if (audio != null)
			{
				audio.SEName = se;
				audio.DelayTime = seDelay;
			}
		}
	}
}
