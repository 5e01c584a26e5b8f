/*
 * Reads a list of bundles to load ahead of time from the "AssetBundlePreLoad" resource JSON and
 * tracks progress as they finish. The list is built once in Awake. StartPreLoad then requests
 * every entry through LoadAssetBundle with UnloadMode.Unload and a concurrency limit of
 * collectivelyCount. Each completion, including a failure that delivers null, raises
 * preLoadedCount through preloadFileFinished. The public properties expose the total, the number
 * done and whether all are done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AssetBundleManager : MonoBehaviour {
  
  //===============================================================
  #region // インナークラス
  //===============================================================
  public class PreLoadData {
    private FileType type = FileType.EtcTexture;
    private string file = null;
    
    public PreLoadData(FileType type, string file) {
      this.type = type;
      this.file = file;
    }

    public FileType Type { get { return type; } }
    public string File { get { return file; } }
  }
  #endregion
  // インナークラス
  //===============================================================


  //===============================================================
  #region // 変数
  //===============================================================
  private List<PreLoadData> preLoadList = null;
  private int preLoadedCount = 0;
  #endregion
  // 変数
  //===============================================================


  //===============================================================
  #region // プロパティ
  //===============================================================
  public int PreLoadTotal { get { return preLoadList == null ? 0 : preLoadList.Count; } }
  public int PreLoadedCount { get { return preLoadedCount; } }
  /// <summary>
  /// True at once when there is no list or the list is empty, since 0 &gt;= 0.
  /// </summary>
  public bool IsPreloadFinished { get { return preLoadedCount >= PreLoadTotal; } }
  private PreLoadData currentPreloadData {
    get {
      // Returns the entry whose index equals the number finished so far, or null once all have
      // finished or when no list exists.
      if(preLoadList != null && 0 <= preLoadedCount && preLoadedCount < preLoadList.Count) {
        return preLoadList[preLoadedCount];
      }
      return null;
    }
  }
  #endregion
  // プロパティ
  //===============================================================


  //===============================================================
  #region // 関数
  //===============================================================
  private void initializePreLoadList() {
    if(preLoadList == null) {
      // The expected layout is a top-level key named after each FileType, holding an object whose
      // "files" entry is a comma-separated string of bundle names.
      Dictionary<string, object> json = ResourceLoad.Json("AssetBundlePreLoad");
      if(json != null) {
        preLoadList = new List<PreLoadData>();
        // Types are visited in enum order, so the list is grouped by FileType in that order,
        // whatever the JSON's key order.
        foreach(FileType type in System.Enum.GetValues(typeof(FileType))) {
          string key = type.ToString();
          if(json.ContainsKey(key)) {
            Dictionary<string, object> subDic = (Dictionary<string, object>)json[key];
            if(subDic != null) {
              key = "files";
              string files = subDic.ContainsKey(key) ? (string)subDic[key] : null;
              if(string.IsNullOrEmpty(files) == false) {
                // Names are used exactly as split, without trimming, so any spaces after commas
                // become part of the file name.
                string[] split = files.Split(',');
                if(split != null) {
                  foreach(string f in split) {
                    preLoadList.Add(new PreLoadData(type, f));
                  }
                }
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// アセットバンドルのプリロード開始
  /// </summary>
  public void StartPreLoad() {
    // Resets the counter before requesting every file. Cached results call back immediately, so
    // the count can already rise during this loop.
    preLoadedCount = 0;
    if(preLoadList != null) {
      for(int i = 0; i < preLoadList.Count; i++) {
        PreLoadData preLoadData = preLoadList[i];
        if(preLoadData != null) {
          LoadAssetBundle(preLoadData.File, preLoadData.Type, UnloadMode.Unload, preloadFileFinished, limitCount: collectivelyCount);
        }
      }
    }
  }

  /// <summary>
  /// Counts both successful and null results, so the count reaches PreLoadTotal even when some
  /// bundles fail, provided each request calls back.
  /// </summary>
  private void preloadFileFinished(UnityEngine.Object mainAsset) {
    preLoadedCount++;
  }
  #endregion
  // 関数
  //===============================================================
}
