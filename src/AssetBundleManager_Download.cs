/*
 * Runs one download per bundle URL as a coroutine and reports the result to every caller waiting
 * on that URL. Each coroutine waits for Unity's cache system, then for a free slot under
 * limitCount, then for any manifest fetch in progress, and fetches the manifest itself if none is
 * loaded. It then fetches the bundle through the cache using its manifest hash, retrying errors
 * other than 404. It extracts the main object according to the UnloadMode, calls every live
 * callback, and caches or unloads the bundle. Finally it frees its slot and removes all requests
 * for the URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AssetBundleManager : MonoBehaviour {
  
  //===============================================================
  #region // デリゲート
  //===============================================================
  public delegate void FinishDelegate(UnityEngine.Object mainAsset);
  #endregion
  // デリゲート
  //===============================================================

  
  //===============================================================
  #region // 関数
  //===============================================================
  private IEnumerator downloadAndCache(string fileName, FileType fileType, UnloadMode unload, int limitCount) {
    while(!Caching.ready) {
      if(isQuit) {
        yield break;
      }
      yield return null;
    }
    
    while(countDownloading > limitCount) {
      if(isQuit) {
        yield break;
      }
      yield return null;
    }
    countDownloading++;
    
    bool end = false;
    
    // Clears the caches once per install, before this download reads the manifest or the download
    // cache.
    cleanCacheUnity55to56();
    
    // Another coroutine is fetching the manifest. Waiting here lets this coroutine reuse that
    // manifest through getManifest.
    while(downloadingManifest) {
      if(isQuit) {
        yield break;
      }
      yield return null;
    }
    
    string url = getAssetBundleURL(fileName);
    AssetBundleManifest manifest = getManifest();
    if(isQuit) {
      yield break;
    }
    
    if(manifest == null) {
      downloadingManifest = true;

      
      string manifestURL = getManifestURL();
      WWW www = new WWW(manifestURL);
      string error = null;
      if(isQuit) {
        yield break;
      }
      
      if(www != null) {
        float timeout = 0.0f;
        while(!www.isDone && timeout < timeoutAssetDownload) {
          timeout += Time.deltaTime;
          // The bundle URL is passed here, not the manifest URL. The timeout reset for
          // CharacterPrefab and Scene therefore depends on who is waiting for this bundle.
          timeout = updateTimeout(timeout, fileType, url);
          yield return null;
        }
        
        if(isQuit) {
          yield break;
        }
        
        if(!www.isDone) {
          error = "timeout";
        } else if(www.error != null) {
          error = www.error;
        }
      } else {
        error = "abort?";
      }
      

      if(error == null) {
        manifestBundle = www.assetBundle;
        // A manifest request that succeeds but returns no bundle leaves manifest null, which ends
        // the download like an error.
        manifest = manifestBundle != null ? manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest : null;
      }
      // Without a manifest no bundle hash can be read, so the download ends here and every waiting
      // callback receives null.
      if(manifest == null) {
        end = true;
      }
      if(www != null) {
        www.Dispose();
      }
      www = null;

      downloadingManifest = false;
    }

    if(isQuit) {
      yield break;
    }
    
    if(end) {
      List<downloadingData> dataList = downloadingList.FindAll(f => f.Url.Equals(url));
      foreach(downloadingData data in dataList) {
        if(data.FinishDelegate != null) {
          data.FinishDelegate(null);
        }
      }
    }
    
    int retry = 0;
    while(!end) {
      if(isQuit) {
        yield break;
      }

      // The manifest stores hashes under the file name plus the platform suffix.
      // LoadFromCacheOrDownload reuses a cached copy only when that copy matches this hash.
      Hash128 hashCode = manifest.GetAssetBundleHash(fileName + getAssetExtension);
      var www = WWW.LoadFromCacheOrDownload(url, hashCode);
      
      if(isQuit) {
        yield break;
      }
      
      float timeout = 0.0f;
      while(!www.isDone && timeout < timeoutAssetDownload) {
        if(isQuit) {
          yield break;
        }
        timeout += Time.deltaTime;
        timeout = updateTimeout(timeout, fileType, url);
        yield return null;
      }
      
      AssetBundle bundle = null;
      string error = null;
      if(isQuit) {
        yield break;
      }
      
      if(!www.isDone) {
        error = "timeout";
      } else if(www.error != null) {
        error = www.error;
      }
      // Timeouts and errors other than 404 are retried up to 3 times, giving at most 4 attempts. A
      // 404, or a fourth failure, goes on with a null bundle, and the callbacks receive null.
      if(error != null) {
        if(!error.Contains("404")) {
          retry++;
          if(retry <= 3) {
            www.Dispose();
            continue;
          }
        }
      } else {
        bundle = www.assetBundle;
      }
      
      if(isQuit) {
        yield break;
      }
      
      UnityEngine.Object mainAsset = null;
      if(bundle != null) {
        // In UnloadMode.Unload or UnloadAllLoadedObjects, the result is the asset named fileName
        // inside the bundle. A Scene in those modes yields null.
        if(unload == UnloadMode.None) {
          // unloadがNoneならダウンロードした時にメインアセットを渡す
          mainAsset = bundle;
        } else {
          // シーンじゃない場合は
          if(fileType != FileType.Scene) {
            AssetBundleRequest request = bundle.LoadAssetAsync(fileName);
            while(!request.isDone) {
              yield return null;
            }
            mainAsset = request.asset;
          }
        }
      }

      if(isQuit) {
        yield break;
      }

      // Callbacks are called in request order; those whose component was destroyed are skipped.
      List<downloadingData> list = downloadingList.FindAll(f => f.Url.Equals(url));
      foreach(downloadingData data in list) {
        if(isQuit) {
          yield break;
        }

        if(data.FinishDelegate != null) {
          data.FinishDelegate(mainAsset);
        }
      }

      if(isQuit) {
        yield break;
      }

      if(bundle != null) {
        if(unload == UnloadMode.Unload) {
          // Only UnloadMode.Unload stores into the memory cache, matching LoadAssetBundle, which
          // reads the cache only in that mode. Unload(false) releases the bundle while keeping the
          // loaded asset alive.
          if(fileType != FileType.Scene && getAssetCache(fileName, fileType) == null) {
            setAssetCache(fileName, fileType, mainAsset);
          }
          // メインアセット以下全部メモリから外して次使おうとしたら再読み込みする
          bundle.Unload(false);
        } else if(unload == UnloadMode.UnloadAllLoadedObjects) {
          // ロードしたら全部アンロードするようにする
          bundle.Unload(true);
        } else {
          // ひとつも解放しない 次使おうとしたら最初から読み込む
        }
      }

      www.Dispose();
      end = true;
    }

    // ここまで来たら終わり
    countDownloading--;
    // Frees the slot and drops every request for this URL, including those that already received
    // their result. A later request for the URL starts a new coroutine.
    downloadingList.RemoveAll(f => f.Url.Equals(url));
  }
  #endregion
  // 関数
  //===============================================================
}
