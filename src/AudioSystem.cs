/*
 * Plays sound effects and looping background music. It loads each clip through
 * GameSystem.Instance.AssetBundleManager and gives every sound its own child GameObject with an
 * AudioSource. PlaySE and PlayBGM only request a load. The load callback builds a seInfo or
 * bgmInfo entry, lists it and starts a coroutine that waits for the clip data before playing.
 * Update then owns each entry's lifetime: it ages and destroys sound effects, steps BGM volume for
 * fades and removes finished entries. The strings curBgmName, loadingBgmName and resumeBGM are
 * shared across methods to reject repeated requests and to restart music after muting or pausing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioSystem : MonoBehaviour {

	// フェードモード.
	private enum FadeMode 
	{
		Idle,
		FadeOut,
		FadeIn,
		Stop
	}
	// BGM格納クラス.
	private class bgmInfo
	{
		// AudioSource.
		public AudioSource src = null;
		// BGMオブジェクト
		public GameObject obj = null;
		// Clip
		public AudioClip clip
		{
			// Both accessors tolerate a missing AudioSource: setting does nothing and reading
			// gives null.
			set
			{
				if (this.src != null)
				{
					this.src.clip = value;
				}
			}
			get
			{
				if (this.src != null)
				{
					return this.src.clip;
				}
				return null;
			}
		}

		/// <summary>
		/// Reports Unloaded when there is no clip. Update then destroys the entry, and
		/// delayCallPlayBGM never plays it.
		/// </summary>
		public AudioDataLoadState loadState
		{
			get
			{
				AudioClip cl = this.clip;
				if (cl != null)
				{
					return cl.loadState;
				}
				return AudioDataLoadState.Unloaded;
			}
		}

		// モード.
		public FadeMode mode = FadeMode.Idle;

		public string name = null;

		/// <summary>
		/// True from creation in playBGM until delayCallPlayBGM stops waiting. While it is set,
		/// Update skips the entry, so it is not destroyed before its data is ready.
		/// </summary>
		public bool isLoading = false;

		/// <summary>
		/// Sets mode to Stop first, because Update and stopAllBGM remove BGM entries by that mode.
		/// It then unloads the clip's audio data and destroys the child object.
		/// </summary>
		public void Destroy()
		{
			this.mode = FadeMode.Stop;
			if (this.src != null)
			{
				AudioClip cl = this.src.clip;
				if (cl != null)
				{
					cl.UnloadAudioData();
					this.src.clip = null;
				}
			}
			if (this.obj != null)
			{
				UnityEngine.Object.Destroy(this.obj);
				this.obj = null;
			}
		}
	}
	// SE格納クラス.
	private class seInfo
	{
		public AudioSource src = null;
		public GameObject obj = null;

		public AudioClip clip
		{
			set
			{
				if (this.src != null)
				{
					this.src.clip = value;
				}
			}
			get
			{
				if (this.src != null)
				{
					return this.src.clip;
				}
				return null;
			}
		}

		public AudioDataLoadState loadState
		{
			get
			{
				AudioClip cl = this.clip;
				if (cl != null)
				{
					return cl.loadState;
				}
				return AudioDataLoadState.Unloaded;
			}
		}


		public string name = null;

		/// <summary>
		/// Counted by Update only while the clip is Loaded; the entry is destroyed once the timer
		/// passes lifeTimeSE.
		/// </summary>
		public float timer = 0f;

		/// <summary>
		/// True while the clip is Loading or still Unloaded, which keeps delayCallPlayShot polling;
		/// false when there is no clip.
		/// </summary>
		public bool TestLoadingState()
		{
			AudioClip cl = this.clip;
			if (cl != null)
			{
				switch (cl.loadState)
				{
					case AudioDataLoadState.Loading:
					case AudioDataLoadState.Unloaded:
						return true;
				}
			}
			return false;
		}

		public bool isLoading = false;

		/// <summary>
		/// Only destroys the child object; the clip's audio data stays loaded. Update's RemoveAll
		/// drops the entry because obj becomes null.
		/// </summary>
		public void Destroy()
		{
			if (this.obj != null)
			{
				UnityEngine.Object.Destroy(this.obj);
				this.obj = null;
			}
		}

	}

	/// <summary>
	/// New entries are appended, so the last BGM entry is the most recently started one, which
	/// currentBgmName relies on.
	/// </summary>
	private List<bgmInfo> audioSourceBGM;
	private List<seInfo> audioSourceSE;

	// フェード時間【Sec】
	private const float speedFade = 1.0f;
	// NPC用SEの同時再生上限.
	private const int limitSeNpc = 8;
	// SEの寿命【Sec】
	private const float lifeTimeSE = 10f;

	/// <summary>
	/// Both lists must exist before Update or any play request, since every method reads them
	/// without a null check.
	/// </summary>
	void Awake()
	{
		 audioSourceBGM = new List<bgmInfo>();
		 audioSourceSE = new List<seInfo>();
		 curBgmName = null;
	}
	
	/// <summary>
	/// Entries are only destroyed or marked inside the foreach loops and removed afterwards with
	/// RemoveAll, because a list cannot change while it is being enumerated.
	/// </summary>
	void Update()
	{
		// SE.
		// 削除リストを作成.
		if (this.audioSourceSE.Count > 0)
		{
			foreach (seInfo f in this.audioSourceSE)
			{
				if (f == null) continue;
				if (f.obj == null) continue;
				if (f.src != null)
				{
					if (f.isLoading)
					{
						// ロード中ならなにもしない.
						continue;
					}
					// Every state other than Loading and an unexpired Loaded, such as Unloaded or
					// Failed, falls through to Destroy. Example: at 0.02 s per frame the timer
					// passes 10 after about 500 loaded frames.
					switch (f.loadState)
					{
						case AudioDataLoadState.Loading:
							// ロード中ならなにもしない.
							continue;
						case AudioDataLoadState.Loaded:
							// ロード完了ならタイマー加算.
							f.timer += Time.deltaTime;
							if (f.timer <= lifeTimeSE)
							{
								// 寿命内ならなにもしない.
								continue;
							}
							break;
					}
				}
				// 破棄する.
				f.Destroy();

			}
			// SE情報リストから、破棄済みのものをすべて抹消.
			this.audioSourceSE.RemoveAll(f => (f == null) || (f.obj == null));
		}

		// BGMのループ再生.
		if (this.audioSourceBGM.Count > 0)
		{
			// デルタタイム取得.
			float dt = Time.deltaTime/speedFade;
			// dt is this frame's volume step; with speedFade 1.0 a fade crosses the full 0 to 1
			// range in one second.
			foreach(bgmInfo f in this.audioSourceBGM)
			{
				if (f == null) continue;
				if (f.obj == null) continue;
				if (f.isLoading)
				{
					// ロード中ならなにもしない.
					continue;
				}
				if (f.src != null)
				{
					// Reaching f.Destroy below ends the entry. That happens to a Loaded source
					// that no longer plays, a playing source already in Stop mode, or any state
					// other than Loading or Loaded.
					switch (f.loadState)
					{
						case AudioDataLoadState.Loading:
							// ロード中ならなにもしない.
							continue;
						case AudioDataLoadState.Loaded:
							// ロード完了なら、フェード処理.
							if (!f.src.isPlaying)
							{
								// 再生中でないなら破棄する.
							}
							else
							{
								switch (f.mode)
								{
									case FadeMode.Idle:
										// なにもしない.
										continue;
									case FadeMode.FadeIn:
										// フェードイン中.
										f.src.volume = Mathf.Clamp01(f.src.volume + dt);
										// The target VolumeBGM is reread every frame, so a volume
										// change during a fade moves it. Example: a target of 0.6
										// with 0.02 s frames is reached after 30 frames.
										if (f.src.volume >= GameSystem.Instance.SaveDataInfo.VolumeBGM)
										{
											// 音量を最大ボリュームに設定して、ステータスをIdleに変更.
											f.src.volume = GameSystem.Instance.SaveDataInfo.VolumeBGM;
											f.mode = FadeMode.Idle;
										}
										continue;
									case FadeMode.FadeOut:
										// フェードアウト中.
										f.src.volume = Mathf.Clamp01(f.src.volume - dt);
										// After Stop the source is no longer playing, so on the
										// next frame the not-playing branch destroys the entry.
										if (f.src.volume <= 0.0f)
										{
											// 音量を最小(0.0f)に設定して、ステータスをIdleに変更.
											f.mode = FadeMode.Idle;
											// 停止.
											f.src.Stop();
										}
										continue;
								}
							}
							break;
					}
				}
				f.Destroy();
			}
			// 再生終わりリストから、ステータスが停止しているものをすべて抹消.
			this.audioSourceBGM.RemoveAll(f => (f == null) || (f.mode == FadeMode.Stop));
			// loadingBgmName is cleared only once no BGM entry remains, which lets PlayBGM accept
			// the same name again.
			if (this.audioSourceBGM.Count == 0)
			{
				this.loadingBgmName = null;
			}
		}
	}

	/// <summary> 1フレーム遅延して、SEを鳴らす. </summary>
	private IEnumerator delayCallPlayShot(seInfo se)
	{
		// Polls every 0.01 s until the clip leaves Loading and Unloaded, and plays it with
		// PlayOneShot only if it ended Loaded. isLoading is cleared on every exit, so Update can
		// then start the lifetime timer or destroy the entry.
		if (se != null)
		{
			// ロード待ちループ.
			if (se.clip != null)
			{
				WaitForSeconds wait = new WaitForSeconds(0.01f);
				while (se.TestLoadingState())
				{
					yield return wait;
				}
				if (se.loadState == AudioDataLoadState.Loaded)
				{
					se.src.PlayOneShot(se.clip);
				}
			}
			se.isLoading = false;
		}
	}


	/// <summary>
	/// SEを再生.
	/// </summary>
	/// <param name="clip">SEファイル.</param>
	/// <returns>成功ならTrue.</returns>
	private bool playSE(AudioClip clip, float vol)
	{
		// Returns false when SE volume is muted, the clip is null or the requested volume is not
		// positive. The entry is listed before its coroutine starts, so Update already tracks it.
		if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
		{
			return false;
		}
		if ((clip != null)&&(vol > 0f))
		{
			// SE用オブジェクトの作成.
			seInfo data = new seInfo();
			// SE再生用のオブジェクトを作成.
			data.obj = new GameObject("SE_Player");	
			// シーンにぶら下げる.
			data.obj.transform.parent = this.gameObject.transform;
			// ゲームオブジェクトにAudioSourceを追加.
			data.src = data.obj.AddComponent<AudioSource>();
			// SEの名前保持.
			data.name = clip.name;
			
			// 再生設定.
			data.src.spatialBlend = 0f;
			data.clip = clip;
			data.src.volume = vol;
			data.src.loop = false;
			data.isLoading = true;
			
			// 再生リストに追加.
			audioSourceSE.Add(data);

			data.timer = 0f;

			// 音を鳴らす.
			StartCoroutine(this.delayCallPlayShot(data));

			// 再生成功.
			return true;
		}
		// 再生失敗.
		return false;
	}

	/// <summary>
	/// Uses the same loader as PlaySE, but preLoadSEDelegate only logs, so nothing is played or
	/// added to audioSourceSE.
	/// </summary>
	public bool PreLoadSE(string seName)
	{
		if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(seName))
		{
			Debug.Log(string.Format("SE [ {0} ] is preLoading.", seName));
			GameSystem.Instance.AssetBundleManager.LoadAudio(seName, preLoadSEDelegate);
			return true;
		}
		return false;
    }

    /// <summary>
    /// SEを再生
    /// </summary>
    /// <param name="seName">SE名.</param>
    /// <returns>成功ならTrue.</returns>
    public bool PlaySE(string seName)
	{
		// True means only that the load was requested; playSEDelegate still drops the sound if SE
		// volume is muted when the clip arrives.
		if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
		{
		   	return false;
	    }
		if (!string.IsNullOrEmpty(seName))
		{
			GameSystem.Instance.AssetBundleManager.LoadAudio(seName, playSEDelegate);
			return true;
		}
		return false;
	}

    /// <summary>
    /// SEを再生.
    /// </summary>
    /// <param name="seName">SE名.</param>
    /// <returns></returns>
    public bool PlayAnimalSE(AnimalData mob, string seName)
    {
        if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(seName))
        {
            // Only a non-null mob that is not the player is capped and played at half volume; a
            // null mob or the player goes through PlaySE at full volume.
            if (mob != null && mob.IsPlayer == false)
			{
				// The count covers every live SE entry, including the player's, and is taken
				// before the clip loads. Example: with eight entries inside their lifetime, a
				// ninth NPC request returns false.
				if (audioSourceSE.Count >= limitSeNpc)
				{
					// NPC用のSEの再生数が規定を超える場合は鳴らさない.
					return false;
				}
				GameSystem.Instance.AssetBundleManager.LoadAudio(seName, playSEDelegateNPC);
				return true;
			}
			else
			{
				return PlaySE(seName);
			}
        }
        return false;
    }

    /// <summary>
    /// SE再生デリゲート.
    /// </summary>
    /// <param name="mainAsset"></param>
    private void playSEDelegateNPC(UnityEngine.Object mainAsset)
    {
        if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
        {
            return;
        }
        if (mainAsset != null)
        {
            // as yields null for an asset that is not an AudioClip, and playSE rejects that.
            // Example: VolumeSE 0.8 plays NPC effects at 0.4.
            AudioClip audioClip = mainAsset as AudioClip;
            playSE(audioClip, GameSystem.Instance.SaveDataInfo.VolumeSE/2);
        }
    }

    /// <summary>
    /// SE再生デリゲート.
    /// </summary>
    /// <param name="mainAsset"></param>
    private void playSEDelegate(UnityEngine.Object mainAsset)
	{
		if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
		{
			return;
		}
		if (mainAsset != null)
		{
			AudioClip audioClip = mainAsset as AudioClip;
            playSE(audioClip, GameSystem.Instance.SaveDataInfo.VolumeSE);
        }
	}

	private void preLoadSEDelegate(UnityEngine.Object mainAsset)
	{
		if (GameSystem.Instance.SaveDataInfo.VolumeSE == 0f)
		{
			return;
		}
		if (mainAsset != null)
		{
			Debug.Log("PreLoading Complete. But, Not play SE.");
		}
	}

	/// <summary>
	/// 現在再生しているBGMの名前を取得する.
	/// </summary>
	/// <value>The name of the current BGM.</value>
	string currentBgmName
	{
		// A pending name in curBgmName wins, since only the muted-volume branches set it.
		// Otherwise the newest entry counts only while its source is playing, so a track that is
		// still loading gives null.
		get
		{
			if (!string.IsNullOrEmpty(curBgmName))
			{
				return curBgmName;
			}
			int bgmListUbound = audioSourceBGM.Count;
			if (bgmListUbound > 0)
			{
				bgmListUbound--;
				bgmInfo f = audioSourceBGM[bgmListUbound];
				if (f.src.isPlaying)
				{
					return f.name;
				}
			}
			return null;
		}
	}

    /// <summary>
    /// BGMを再生.
    /// </summary>
    /// <param name="clip">再生するBGMファイル.</param>
    /// <returns>成功ならTrue.</returns>
    bool  playBGM(AudioClip clip) 
	{
		// With BGM muted, loadingBgmName is cleared so a later PlayBGM of the same name is not
		// rejected as already loading.
		if (GameSystem.Instance.SaveDataInfo.VolumeBGM == 0f)
		{
			this.loadingBgmName = null;
			return false;
		}
		if (clip != null)
		{
			// すでに鳴っているBGMがあれば、フェードアウトする.
			if (this.audioSourceBGM.Count > 0)
			{
				// Every playing Idle or FadeIn entry switches to FadeOut, so the old track fades
				// out while the new one fades in; entries already fading out keep their mode.
				foreach (bgmInfo f in this.audioSourceBGM)
				{
					if (f.src.isPlaying)
					{
						switch (f.mode)
						{
							case FadeMode.Idle:
							case FadeMode.FadeIn:
								// フェードアウトに設定.
								f.mode = FadeMode.FadeOut;
							break;
						}
					}
				}
			}
			// BGM用オブジェクトの作成.
			bgmInfo data = new bgmInfo();
			// BGM再生用のオブジェクトを作成.
			data.obj = new GameObject("BGM_Player");
			// シーンにぶら下げる.
			data.obj.transform.parent = this.gameObject.transform;
			// ゲームオブジェクトにAudioSourceを追加.
			data.src = data.obj.AddComponent<AudioSource>();
			// BGMのフェード設定
			data.mode = FadeMode.FadeIn;
			// Bgmの名前保持.
			data.name = this.loadingBgmName;			
			// 再生設定.
			data.src.spatialBlend = 0.0f;
			data.clip = clip;
			// Starting at volume 0 in FadeIn mode lets Update raise the volume to VolumeBGM once
			// playback begins.
			data.src.volume = 0.0f;
			data.src.loop = true;
			data.isLoading = true;
			
			// 再生リストに追加.
			audioSourceBGM.Add(data);
			// 再生開始.
			// ロード待ち.
			StartCoroutine(this.delayCallPlayBGM(data));
			return true;
		}
		// 再生失敗.
		this.loadingBgmName = null;
		return false; 
	}

	/// <summary> 1フレーム遅延して、BGMを鳴らす. </summary>
	private IEnumerator delayCallPlayBGM(bgmInfo bgm)
	{
		// Waits only while the data is Loading, then plays it if Loaded. An Unloaded or Failed
		// clip is never played, and Update destroys it once isLoading is cleared.
		if (bgm != null)
		{
			if (bgm.src != null)
			{
				// ロード待ちループ.
				WaitForSeconds wait = new WaitForSeconds(0.01f);
				while (bgm.loadState == AudioDataLoadState.Loading)
				{
					yield return wait;
				}
				if (bgm.loadState == AudioDataLoadState.Loaded)
				{
					bgm.src.Play();
				}
			}
			bgm.isLoading = false;
		}
	}

	/// <summary> 現在プレイ中（もしくはロード中のものを再生開始する）. </summary>
	private string resumeBGM = null;

	/// <summary> BGMのポーズを行う. </summary>
	public void PauseBGM(bool pause)
	{
		// pause true changes nothing. On resume, if resumeBGM equals loadingBgmName, everything is
		// stopped first, which clears loadingBgmName and empties the list. Without that, PlayBGM
		// would reject the name as already loading or current.
		if (pause)
		{
		}
		else
		{
			// 強制再生. ローディング中のものを強制再生.
			if (this.resumeBGM == loadingBgmName)
			{
				// 現在再生中の全BGMを停止.
				string bn = resumeBGM;
				this.stopAllBGM();
				if (!string.IsNullOrEmpty(bn))
				{
					resumeBGM = bn;
				}
			}
			// ディレイ後に再生.
			Invoke("delayResumeBGM", 0.01f);
		}
	}

	/// <summary> BGMを再生する. </summary>
	private void delayResumeBGM()
	{
		// Invoked by name from PauseBGM after 0.01 s.
		PlayBGM(this.resumeBGM);
	}

	/// <summary>
	/// Name to start once BGM volume is raised again; set only while VolumeBGM is 0.
	/// </summary>
	private string curBgmName = null;
	/// <summary>
	/// Name of the last accepted PlayBGM request. It stays set while that track plays and is
	/// cleared on failure, by stopAllBGM and when the BGM list empties.
	/// </summary>
	private string loadingBgmName = null;

	/// <summary>
	/// BGMを再生する.
	/// </summary>
	/// <param name="bgmName">BGM名.</param>
	/// <returns>再生成功ならTrue.</returns>
	public bool  PlayBGM(string bgmName)
	{
		// Muted volume stores the name and returns false; ChangeVolumeBGM later loads that name
		// once the volume is raised.
		if (GameSystem.Instance.SaveDataInfo.VolumeBGM == 0f)
		{
			this.curBgmName = bgmName;
			return false;
		}
		// Cleared before the currentBgmName check, so the getter looks at the playing entry
		// instead of a pending name.
		this.curBgmName = null;
		if (!string.IsNullOrEmpty(loadingBgmName))
		{
			if (loadingBgmName.Equals(bgmName))
			{
				return false;
			}
		}
		// The track starts later, when the loader calls playBGMDelegate.
		if (currentBgmName != bgmName)
		{
			// BGMのプレイ予約名格納
			loadingBgmName = bgmName;
			// プレイ中断時に再生予定のものを格納.
			resumeBGM = bgmName;
			// BGMを再生.
			GameSystem.Instance.AssetBundleManager.LoadAudio(bgmName, playBGMDelegate);
			return true;
		}
		return false;
	}

	/// <summary>
	/// BGM再生デリゲート.
	/// </summary>
	/// <param name="mainAsset"></param>
	private void playBGMDelegate(UnityEngine.Object mainAsset)
	{
		// BGMソース.
		if (GameSystem.Instance.SaveDataInfo.VolumeBGM == 0f)
		{
		}
		// Forwards any asset; playBGM itself handles muted volume and a non-clip asset.
		if (mainAsset != null)
		{
            AudioClip audioClip = mainAsset as AudioClip;
			playBGM(audioClip);
		}
	}

    /// <summary>
    /// Stops playing sources at once, with no fade, and destroys every entry. Destroy sets mode
    /// Stop on each, so RemoveAll empties the list.
    /// </summary>
    private void stopAllBGM()
    {
		// BGM.
        if (this.audioSourceBGM.Count > 0)
        {
            foreach (AudioSystem.bgmInfo f in this.audioSourceBGM)
            {
                if (f.src.isPlaying)
                {
                    if (f.mode != FadeMode.Stop)
                    {
                        // すぐに停止.
                        f.src.volume = 0f;
                        f.mode = FadeMode.Stop;
                        f.src.Stop();
                    }
                }
				f.Destroy();
            }
            // 再生終わりリストから、ステータスが停止しているものをすべて抹消.
            this.audioSourceBGM.RemoveAll(a => a.mode == FadeMode.Stop);
			this.loadingBgmName = null;
		}
    }

	/// <summary> BGM音量変更時. </summary>
	public void ChangeVolumeBGM()
	{
		// The current name is read before stopAllBGM and saved into curBgmName afterwards, so
		// raising the volume later restarts the same track.
		if (GameSystem.Instance.SaveDataInfo.VolumeBGM == 0f)
		{
			// OFF.
			// 全てのBGMを停止.
			string bn = this.currentBgmName;
			this.stopAllBGM();
			this.curBgmName = bn;
		}
		else if (audioSourceBGM.Count > 0)
		{
			// 全てのフェードハンドルを取得.
			foreach (bgmInfo f in this.audioSourceBGM)
			{
				// 再生中のもの.
				if (f.src.isPlaying)
				{
					// Only Idle sources jump to the new volume; fading ones keep fading, and a
					// fade-in ends at the new VolumeBGM.
					if (f.mode == FadeMode.Idle)
					{
						// すぐに音量を変更.
						f.src.volume = 0f;
						f.src.volume = GameSystem.Instance.SaveDataInfo.VolumeBGM;
					}
				}
			}
		}
		else if (!string.IsNullOrEmpty(this.curBgmName))
		{
			// 状態変更だけおこない, 再生...
			string bgmName = this.curBgmName;
			// With no BGM entries, a name saved while muted is started now.
			this.curBgmName = null;
			PlayBGM(bgmName);
		}
	}
}
