/*
 * Loads asset bundles from a server base address, choosing a folder and file suffix for the
 * platform, and hands each caller the bundle's main object through a callback. Callers go through
 * LoadAssetBundle, which answers from the in-memory asset cache when it can. Otherwise it records
 * the request in downloadingList and starts at most one download coroutine per URL, which later
 * calls every recorded callback for that URL. Each FileType gets a fixed UnloadMode from
 * LoadAssetBundleInfo. Reset and the one-time cache clean both drop the memory cache, Unity's
 * download cache and the loaded manifest bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AssetBundleManager : MonoBehaviour {
  
  //===============================================================
  #region // 定数/列挙型
  //===============================================================
  public enum FileType {
    Scene,
    Audio,
    Animator,
    CharacterTexture,
    ItemTexture,
    WeaponTexture,
    SkillTexture,
    GuideTexture,
    EtcTexture,
    CharacterPrefab,
    WeaponPrefab,
    AccessoryPrefab,
    HairPrefab,
    FarmPrefab,
    EffectPrefab,
    InteriorPrefab,
  };

  public enum UnloadMode {
    None,
    Unload,
    UnloadAllLoadedObjects,
  };
  #endregion
  // 定数/列挙型
  //===============================================================


  //===============================================================
  #region // 変数
  //===============================================================
  private const int collectivelyCount = 2;
  /// <summary>
  /// Number of download coroutines that have passed the concurrency gate in downloadAndCache. It
  /// rises after that wait and falls when a download runs to its end.
  /// </summary>
  private int countDownloading = 0;
  /// <summary>
  /// Default limitCount for LoadAssetBundle. The gate waits only while countDownloading is greater
  /// than the limit, so with 8, a ninth coroutine can still pass while eight are counted.
  /// </summary>
  private const int limitAssetDownloadCount = 8;
  /// <summary>
  /// Seconds a manifest or bundle request may run before it counts as timed out. For some file
  /// types, updateTimeout can reset the running count to zero.
  /// </summary>
  private const float timeoutAssetDownload = 180.0f;
  /// <summary>
  /// Bundle holding the AssetBundleManifest. It is kept loaded so that later downloads can read
  /// bundle hashes from it without fetching it again.
  /// </summary>
  private AssetBundle manifestBundle = null;
  /// <summary>
  /// True while one coroutine fetches the manifest, so other coroutines wait instead of sending a
  /// second request.
  /// </summary>
  private bool downloadingManifest = false;
  /// <summary>
  /// Holds one entry per caller request, so a URL can appear several times. Only the first request
  /// for a URL starts a coroutine; all entries for that URL receive the result and are removed
  /// together.
  /// </summary>
  private List<downloadingData> downloadingList = new List<downloadingData>();
  /// <summary>
  /// Set when the application quits. Every coroutine checks it after its waits and stops without
  /// calling back.
  /// </summary>
  private bool isQuit = false;
  /// <summary>
  /// PlayerPrefs key whose stored value marks that the one-time cache clean in
  /// cleanCacheUnity55to56 has already run.
  /// </summary>
  private const string cacheCleanedKey = "unity5.6.1p1";
  private const string cacheCleanedValue = "clear";
  #endregion
  // 変数
  //===============================================================
  
  
  //===============================================================
  #region // プロパティ
  //===============================================================
  /// <summary>
  /// AssetBundleの読み込み情報.
  /// </summary>
  public Dictionary<FileType, UnloadMode> LoadAssetBundleInfo { get; private set; }
  #endregion
  // プロパティ
  //===============================================================
  
  
  //===============================================================
  #region // 関数
  //===============================================================
  private void Awake() {
    // The preload list and the FileType-to-UnloadMode table are built once when the component
    // wakes, before normal load requests arrive.
    initializePreLoadList();
    initializeLoadAssetBundleInfo();
  }

  /// <summary>
  /// Marks every pending request as aborted, which stops updateTimeout from holding off timeouts
  /// for it. It then empties the memory cache, clears Unity's download cache and unloads the
  /// manifest, so the next download fetches the manifest again. Coroutines that are already running
  /// are not stopped here.
  /// </summary>
  public void Reset() {
    foreach(downloadingData data in downloadingList) {
      if(data != null) {
        data.IsAborted = true;
      }
    }
    
    // Setting the dictionary to null empties the in-memory asset cache; setAssetCache creates a
    // new one on the next store.
    assetCaches = null;

    Caching.CleanCache();
    
    if(manifestBundle != null) {
      // Unload(true) also destroys the manifest object loaded from the bundle. getManifest then
      // returns null, and the next download fetches a fresh manifest.
      manifestBundle.Unload(true);
      manifestBundle = null;
    }
  }
  #endregion
  // 関数
  //===============================================================
  
  
  //===============================================================
  #region // private関数
  //===============================================================
  private static RuntimePlatform getPlatform() {
    return Application.platform;
  }
  
  /// <summary>
  /// Builds the platform folder from HttpRequest.AssetBundleUrl, for example adding "Android/" on
  /// Android. Any platform other than iOS and Android gets "Web/".
  /// </summary>
  private static string getEnvironmentURL() {
    string url = HttpRequest.AssetBundleUrl;
    switch(getPlatform()) {
      case RuntimePlatform.IPhonePlayer: return url + "iOS/";
      case RuntimePlatform.Android: return url + "Android/";
      default: return url+ "Web/";
    }
  }
  
  /// <summary>
  /// The full bundle address is the base folder, then the given path, then the platform suffix. On
  /// Android, "chara/a" becomes base + "Android/chara/a.android.unity3d".
  /// </summary>
  private static string getAssetBundleURL(string path) {
    return getEnvironmentURL() + path + getAssetExtension;
  }
  
  private static string getAssetExtension {
    get {
      switch(getPlatform()) {
        case RuntimePlatform.IPhonePlayer: return ".iphone.unity3d";
        case RuntimePlatform.Android: return ".android.unity3d";
        default: return ".unity3d";
      }
    }
  }
  
  /// <summary>
  /// The manifest bundle sits in the platform folder under that folder's own name, for example base
  /// + "Android/Android".
  /// </summary>
  private static string getManifestURL() {
    string url = getEnvironmentURL();
    switch(getPlatform()) {
      case RuntimePlatform.IPhonePlayer: return url + "iOS";
      case RuntimePlatform.Android: return url + "Android";
      default: return url+ "Web";
    }
  }

  /// <summary>
  /// The memory cache is consulted only for UnloadMode.Unload, the one mode that stores into it. A
  /// cache hit calls finishDelegate at once, before this method returns. An empty or null fileName
  /// does nothing, and its callback is never called.
  /// </summary>
  public void LoadAssetBundle(string fileName, FileType fileType, UnloadMode unload,
  FinishDelegate finishDelegate, int limitCount = limitAssetDownloadCount) {
    if(string.IsNullOrEmpty(fileName) == false) {
      UnityEngine.Object mainAsset = unload == UnloadMode.Unload ? getAssetCache(fileName, fileType) : null;
      if(mainAsset != null) {
        finishDelegate(mainAsset);
      } else {
        string url = getAssetBundleURL(fileName);
        // Only the first pending request for a URL starts a coroutine. Later requests just add
        // their callback, which the running coroutine calls when it finishes.
        if(downloadingList.FindIndex(f => f.Url.Equals(url)) < 0) {
          StartCoroutine(downloadAndCache(fileName, fileType, unload, limitCount));
        }
        // The entry is added even when a coroutine was just started, because the coroutine finds
        // its callbacks in downloadingList by URL when it is done.
        downloadingList.Add(new downloadingData(url, finishDelegate));
      }
    }
  }


  /// <summary>
  /// Fills the table once, giving Scene UnloadMode.None and every other FileType UnloadMode.Unload.
  /// The null guard stops a second call from adding duplicate keys, which Add would reject with an
  /// exception.
  /// </summary>
  private void initializeLoadAssetBundleInfo() {
    if(LoadAssetBundleInfo == null) {
      LoadAssetBundleInfo = new Dictionary<AssetBundleManager.FileType, AssetBundleManager.UnloadMode>();
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.Scene, AssetBundleManager.UnloadMode.None);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.Audio, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.Animator, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.CharacterTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.ItemTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.WeaponTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.SkillTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.GuideTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.EtcTexture, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.CharacterPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.WeaponPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.AccessoryPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.HairPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.FarmPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.EffectPrefab, AssetBundleManager.UnloadMode.Unload);
      LoadAssetBundleInfo.Add(AssetBundleManager.FileType.InteriorPrefab, AssetBundleManager.UnloadMode.Unload);
    }
  }
  #endregion
  // private関数
  //===============================================================
  
  
  //===============================================================
  #region // 公開関数
  //===============================================================
  /// <summary>
  /// AssetBundleを読み込む.
  /// </summary>
  /// <param name="fileName">File name.</param>
  /// <param name="type">Type.</param>
  /// <param name="finishDelegate">Finish delegate.</param>
  public void LoadAssetBundle(string fileName, FileType type, FinishDelegate finishDelegate) {
    initializeLoadAssetBundleInfo();
    if(LoadAssetBundleInfo.ContainsKey(type)) {
      LoadAssetBundle(fileName, type, LoadAssetBundleInfo[type], finishDelegate);
    }
  }

  public void LoadScene(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.Scene, finishDelegate);
  }

  public void LoadAudio(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.Audio, finishDelegate);
  }
  
  public void LoadItemTexture(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.ItemTexture, finishDelegate);
  }
  
  public void LoadWeaponTexture(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.WeaponTexture, finishDelegate);
  }
  
  public void LoadSkillTexture(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.SkillTexture, finishDelegate);
  }
  
  public void LoadGuideTexture(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.GuideTexture, finishDelegate);
  }
  
  public void LoadEtcTexture(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.EtcTexture, finishDelegate);
  }
  
  public void LoadWeaponPrefab(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.WeaponPrefab, finishDelegate);
  }
  
  public void LoadFarmPrefab(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.FarmPrefab, finishDelegate);
  }

  public void LoadEffectPrefab(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.EffectPrefab, finishDelegate);
  }

  public void LoadInteriorPrefab(string fileName, FinishDelegate finishDelegate) {
    LoadAssetBundle(fileName, FileType.InteriorPrefab, finishDelegate);
  }
  #endregion
  // 公開関数
  //===============================================================
  
  
  //===============================================================
  #region // private関数
  //===============================================================
  private AssetBundleManifest getManifest() {
    // Returns null when no manifest bundle is loaded, which makes downloadAndCache fetch the
    // manifest.
    return manifestBundle != null ? manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest : null;
  }


  /// <summary>
  /// Applies only to CharacterPrefab and Scene. It returns 0 when some request for the URL still
  /// has a live callback and no request with a live callback is aborted, so these downloads never
  /// time out while someone is waiting. Other types, any aborted live request, or no live callback
  /// return the elapsed time unchanged.
  /// </summary>
  private float updateTimeout(float timeout, FileType fileType, string url) {
    if(fileType == AssetBundleManager.FileType.CharacterPrefab || fileType == AssetBundleManager.FileType.Scene) {
      List<downloadingData> list = downloadingList.FindAll(f => f.Url.Equals(url));
      bool isDownloading = false;
      foreach(downloadingData d in list) {
        // A null FinishDelegate means the caller's component was destroyed, so that request no
        // longer counts as waiting.
        if(d.FinishDelegate != null) {
          if(d.IsAborted) {
            return timeout;
          } else {
            isDownloading = true;
          }
        }
      }
      
      if(isDownloading) {
        return 0.0f;
      }
    }
    return timeout;
  }

  /// <summary>
  /// Unity calls this on quit. The flag makes every running download coroutine exit at its next
  /// check.
  /// </summary>
  void OnApplicationQuit () {
    isQuit = true;
  }

  #endregion
  // private関数
  //===============================================================
  
  
  //===============================================================
  #region // インナークラス
  //===============================================================
  private class downloadingData {
    /// <summary>
    /// Holds one pending request: the bundle URL and the callback to run when the result is ready.
    /// </summary>
    private string url = null;
    private FinishDelegate finishDelegate = null;
    private bool isComponent = false;
    private bool isAborted = false;
    
    public downloadingData(string url, FinishDelegate finishDelegate) {
      this.url = url;
      this.finishDelegate = finishDelegate;
      // Records whether the callback belongs to a MonoBehaviour, so the getter can tell a
      // destroyed component apart from a static or plain-object callback.
      isComponent = (finishDelegate.Target as MonoBehaviour) != null;
      isAborted = false;
    }
    
    public string Url { get { return url; } }
    public FinishDelegate FinishDelegate {
      get {
        FinishDelegate finishDelegate = this.finishDelegate;
        if(finishDelegate != null) {
          MonoBehaviour component = finishDelegate.Target as MonoBehaviour;
          // A destroyed Unity component compares equal to null. Callbacks on components destroyed
          // since the request are therefore returned as null, and callers skip them instead of
          // running them on a dead object.
          if(isComponent && component == null) {
            finishDelegate = null;
          }
        }
        return finishDelegate;
      }
    }
    public bool IsAborted {
      get {
        return isAborted;
      }
      set {
        isAborted = value;
      }
    }
  }
  #endregion
  // インナークラス
  //===============================================================


  //===============================================================
  #region // 関数
  //===============================================================
  private void cleanCacheUnity55to56() {
    // Runs the clean only when the PlayerPrefs marker is empty, then writes and saves the marker,
    // so it happens once per stored preferences. downloadAndCache calls this at the start of every
    // download, after the concurrency gate.
    string checker = PlayerPrefs.GetString(cacheCleanedKey);
    if(string.IsNullOrEmpty(checker)) {
      // Unityのバージョンを上げたら1回クリアするようにしておく
      assetCaches = null;

      Caching.CleanCache();
      PlayerPrefs.SetString(cacheCleanedKey, cacheCleanedValue);
      PlayerPrefs.Save();
      
      if(manifestBundle != null) {
        manifestBundle.Unload(true);
        manifestBundle = null;
      }

      // Also deletes files matching "f_*" through the game's file manager, when GameSystem and its
      // FileManager exist.
      GameSystem gs = GameSystem.Instance;
      if(gs != null) {
        FileSystem fileSystem = gs.FileManager;
        if(fileSystem != null) {
          fileSystem.DeleteFiles("f_*");
        }
      }
    }
  }
  #endregion
  // 関数
  //===============================================================
}
