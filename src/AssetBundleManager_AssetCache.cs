/*
 * Keeps a small in-memory cache of main objects loaded from bundles, one list per FileType, so
 * repeated loads in UnloadMode.Unload can skip downloading. getFileTypeCacheLimit sets each type's
 * capacity, and a capacity of 0 turns caching off for that type. getAssetCache searches a type's
 * list by name. setAssetCache appends new names and drops the oldest entry once the list is over
 * capacity. The dictionary is created on the first store and set to null by Reset and by the
 * one-time cache clean.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AssetBundleManager : MonoBehaviour {
  
  //===============================================================
  #region // インナークラス
  //===============================================================
  private struct assetCacheData {
    private string name;
    private UnityEngine.Object mainAsset;
    
    public assetCacheData(string name, UnityEngine.Object mainAsset) {
      this.name = name;
      this.mainAsset = mainAsset;
    }
    
    public string Name { get { return name; } }
    public UnityEngine.Object MainAsset { get { return mainAsset; } }
    /// <summary>
    /// A default struct has null fields, so this is false for the value List.Find returns when
    /// nothing matches. It is also false when a stored object has since been destroyed.
    /// </summary>
    public bool IsExist { get { return name != null && mainAsset != null; } }
  }
  #endregion
  // インナークラス
  //===============================================================


  //===============================================================
  #region // 変数
  //===============================================================
  private Dictionary<FileType, List<assetCacheData>> assetCaches = null;
  #endregion
  // 変数
  //===============================================================


  //===============================================================
  #region // 関数
  //===============================================================
  private static int getFileTypeCacheLimit(FileType type) {
    // Scene, Audio, GuideTexture, EtcTexture and any unlisted value get 0, so they are never
    // cached.
    switch(type) {
      case FileType.Scene:            return 0;
      case FileType.Animator:         return 6;
      case FileType.Audio:            return 0;
      case FileType.CharacterTexture: return 100;
      case FileType.ItemTexture:      return 500;
      case FileType.WeaponTexture:    return 100;
      case FileType.SkillTexture:     return 100;
      case FileType.GuideTexture:     return 0;
      case FileType.EtcTexture:       return 0;
      case FileType.CharacterPrefab:  return 100;
      case FileType.WeaponPrefab:     return 80;
      case FileType.AccessoryPrefab:  return 50;
      case FileType.HairPrefab:       return 100;
      case FileType.FarmPrefab:       return 100;
      case FileType.EffectPrefab:     return 100;
      case FileType.InteriorPrefab:   return 100;
    }
    return 0;
  }
  
  private UnityEngine.Object getAssetCache(string name, FileType type) {
    int cacheLimit = getFileTypeCacheLimit(type);
    if(cacheLimit > 0 && assetCaches != null) {
      List<assetCacheData> list = assetCaches.ContainsKey(type) ? assetCaches[type] : null;
      if(list != null) {
        assetCacheData data = list.Find(f=>(f.IsExist && f.Name.Equals(name)));
        if(data.IsExist) {
          return data.MainAsset;
        }
      }
    }
    return null;
  }
  
  private void setAssetCache(string name, FileType type, UnityEngine.Object mainAsset) {
    int cacheLimit = getFileTypeCacheLimit(type);
    if(cacheLimit > 0) {
      if(assetCaches == null) {
        assetCaches = new Dictionary<FileType, List<assetCacheData>>();
      }
      
      // A name that is already cached is neither stored again nor moved, so list order follows the
      // first store.
      UnityEngine.Object asset = getAssetCache(name, type);
      if(asset == null) {
        List<assetCacheData> list = assetCaches.ContainsKey(type) ? assetCaches[type] : null;
        if(list != null) {
          // Eviction happens only when the list already holds more than the limit, so the list
          // settles at limit + 1 entries. With Animator's limit of 6, the seventh store grows the
          // list to 7. Each later new name drops the oldest entry and adds one, keeping 7.
          if(list.Count > cacheLimit) {
            list.RemoveAt(0);
          }
        } else {
          list = new List<assetCacheData>();
          assetCaches[type] = list;
        }

        assetCacheData data = new assetCacheData(name, mainAsset);
        list.Add(data);
      }
    }
  }
  #endregion
  // 関数
  //===============================================================
}
