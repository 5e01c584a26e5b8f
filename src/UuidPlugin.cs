/*
 * Bridges Android device features through a Java plugin class and Android APIs called via
 * AndroidJavaClass. It covers a persistent device ID, the clipboard, a connectivity check, saving
 * PNGs to the camera folder and an install-source check. GetUUID is the entry point for the ID: it
 * reads PlayerPrefs first, then asks the native plugin for an IMEI or UUID, and only then
 * generates a 41-character random string, optionally prefixed with the device serial. Generated
 * IDs are stored through SetUUID in both PlayerPrefs and the native side, and DelUUID clears both.
 * Each native call opens its own AndroidJavaClass in a using block, so no Java handle is kept
 * between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class UuidPlugin
{
    private const string key = "uuid";
	/// <summary>
	/// Every plugin call reads this static field when it runs, so a new value assigned before a
	/// call changes the target Java class.
	/// </summary>
	public static string JAVA_PLUGIN_CLASS_NAME = "jp.co.valbenix.worldneverland.UuidPlugin";
    // 端末固有のＩＤ
    private static string getUUID()
    {
        // An exception from getIMEI is swallowed and treated as no value. An exception from the
        // getUUID fallback is not caught here; it reaches GetUUID, which catches it.
        string returnValue = null;
        using (AndroidJavaClass jcls = new AndroidJavaClass(JAVA_PLUGIN_CLASS_NAME))
        {
            // IMEIが取得できればIMEIを、取得できなければUUIDを
            try
            {
                returnValue = jcls.CallStatic<string>("getIMEI"); 
            }
            catch
            {
                returnValue = null;
            }            
            if(string.IsNullOrEmpty(returnValue))
            {
                returnValue = jcls.CallStatic<string>("getUUID");
            }
        }
        
        return returnValue;
    }
	
	// uuidを保存
    private static void setUUID(string uuid)
    {
        using (AndroidJavaClass jcls = new AndroidJavaClass(JAVA_PLUGIN_CLASS_NAME))
        {
			jcls.CallStatic("setUUID", uuid);
        }
    }

    // 退会、再インストール用
    private static void delUUID()
    {
        using (AndroidJavaClass jcls = new AndroidJavaClass(JAVA_PLUGIN_CLASS_NAME))
        {
            jcls.CallStatic("delUUID");
        }
    }
	
    // 端末シリアルＩＤ
    private static string getSERIAL()
    {
        string returnValue = null;
        using (AndroidJavaClass jcls = new AndroidJavaClass(JAVA_PLUGIN_CLASS_NAME))
        {
            // Exceptions from the serial lookup propagate; GetUUID catches them and continues
            // without a serial prefix.
            returnValue = jcls.CallStatic<string>("getSerialID"); 
        }
        
        return returnValue;
    }
    
    // クリップボード：格納
    public static void setClipBoard(string text)
    {
		// The clipboard work is wrapped in a runnable passed to the activity's runOnUiThread.
		// "simple text" is only the ClipData label; the copied content is text.
		var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("runOnUiThread", new AndroidJavaRunnable(
			()=>{
				var ClipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				var ClipData = new AndroidJavaClass("android.content.ClipData");
				var ClipDataObject = ClipData.CallStatic<AndroidJavaObject>("newPlainText","simple text", text);
				ClipboardManager.Call("setPrimaryClip", ClipDataObject);
			}
		));
    }
    
    public static bool IsConnectingToInternetForAndroid()
    {
        bool returnValue = false;
        using (AndroidJavaClass jcls = new AndroidJavaClass(JAVA_PLUGIN_CLASS_NAME))
        {
            int val = jcls.CallStatic<int>("isConnectingToInternet");
            // The plugin returns an int: any nonzero value, such as 1, means connected, and 0
            // means not connected.
            returnValue = val == 0 ? false : true;
        }
        return returnValue;
    }

	//cs側からのみ実行

	/// ランダム文字列作成
	static string makeUUID()
	{
		// The source string has 63 characters (a dash, 10 digits, 26 upper-case and 26 lower-case
		// letters). The first index is 1..62, so an ID never starts with the dash; for example, at
		// millisecond 500 the index is 1 + 500 % 62 = 5, which gives '4'.
		const string source = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
		int sourceLen = source.Length;
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		List<int> checkIndexes = new List<int>();
		// 41 is the first character plus 40 loop characters, which matches the minimum length
		// isEmptyUUID accepts.
		builder.Capacity = 41;
		int index = 1 + System.DateTime.Now.Millisecond % (sourceLen - 1);
		checkIndexes.Add(index);
		
		builder.Append(source.Substring(index,1));
		
		for (int i = 0;i<40;i++)
		{
			if(i == 30)
			{
				// At step 30 the index comes from the clock across the full range 0..62, instead
				// of from Random.Range, whose upper bound is exclusive.
				index = System.DateTime.Now.Millisecond % sourceLen;
			}
			else
			{
				index = Random.Range(0,sourceLen);
			}
			
			//検査
			if(checkIndexes.FindIndex(delegate(int u){return u == index;}) >= 0)
			{
				// An index that was already used gets one fresh draw that is not checked again, so
				// repeated characters are still possible.
				index = Random.Range(0,sourceLen);
			}
			
			checkIndexes.Add(index);
			builder.Append(source.Substring(index,1));
		}
		
		checkIndexes.Clear();
		checkIndexes = null;
		
		return builder.ToString();
	}
    
    // uuidの妥当性確認
	static bool isEmptyUUID(string uuid)
	{
		// 空かどうか
		if(string.IsNullOrEmpty(uuid) || uuid.Length < 41)
		{
			// Anything shorter than 41 characters counts as missing, so a value from PlayerPrefs
			// or the plugin is reused only if it is at least that long.
			return true;
		}
		
		return false;
	}

    // uuid取得
    public static string GetUUID()
    {
		InitAudioSession();
		string uuid;
		// The ID cached in PlayerPrefs is preferred; the native plugin is asked only when that
		// value is absent or too short.
		uuid = PlayerPrefs.GetString (key, string.Empty);
		if(isEmptyUUID(uuid))
		{
			//プラグイン経由で、nativeへ取得を依頼する
			try
			{
				// Any exception from the native lookup, including a failed getUUID fallback,
				// becomes null, which leads to local generation.
				uuid = UuidPlugin.getUUID();
			}
			catch
			{
				uuid = null;
			}
			
			if(isEmptyUUID(uuid))
			{
				// A local random ID is generated only when the native side returned nothing
				// usable.
				uuid = makeUUID();
				
				if(isEmptyUUID(uuid))
				{
					Debug.LogError("not get uniq id ?!");
				}
				else
				{
					string serial = null;
					try
					{
						serial = UuidPlugin.getSERIAL();
					}
					catch
					{
						serial = null;
					}
					
					if(!string.IsNullOrEmpty(serial))
					{
						var newUuid = string.Format("S-{0}-{1}", serial, uuid);
						// The serial prefix keeps the length at 41 by cutting the tail: with
						// serial "AB", the string is "S-AB-" plus 41 characters (46 in all), and
						// the last 5 random characters are dropped.
						uuid = newUuid.Substring(0, 41);
					}
					
					Debug.Log("new uniq id = " + uuid);
					// Generated IDs go through SetUUID, so both PlayerPrefs and the native side
					// store them.
					UuidPlugin.SetUUID(uuid);
				}
			}
			else
			{
				// A usable native ID is cached only in PlayerPrefs; it is not sent back to the
				// plugin.
				PlayerPrefs.SetString(key, uuid);
			}
		}
		return uuid;
    }
    
    // uuid保存
    protected static void SetUUID(string uuid)
    {
        // IDs that are null, empty or shorter than 41 characters are ignored and stored nowhere.
        if(!isEmptyUUID(uuid))
		{
			PlayerPrefs.SetString(key, uuid);
	        //プラグイン経由で、nativeへ格納を依頼する
	        UuidPlugin.setUUID(uuid);
		}
    }
    
    // 退会、再インストール用
    public static void DelUUID()
    {
        // Clearing both stores makes the next GetUUID ask the native side again or generate a new
        // ID.
        PlayerPrefs.DeleteKey(key);
        //プラグイン経由で、native側で退会処理を呼ぶ
        UuidPlugin.delUUID();
    }
	
	public static void InitAudioSession()
	{
	}

    public static void WriteImageToAlbum(byte[] pngData, string fileName) {
        // A null PNG or file name does nothing. Every exception in the export, including a failed
        // file write, is swallowed without any signal to the caller.
        if (pngData != null && fileName != null) {
            try {
                using (AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                    using (AndroidJavaObject obj_Activity = jcls.GetStatic<AndroidJavaObject>("currentActivity")) {
                        using (AndroidJavaObject contextObject = obj_Activity.Call<AndroidJavaObject>("getApplicationContext")) {
                            using (AndroidJavaClass MediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection")) {
                                using (AndroidJavaClass Environment = new AndroidJavaClass("android.os.Environment")) {
                                    // /sdcard/DCIM/Cameraに保存する
                                    string dirTypeCamera = Environment.GetStatic<string>("DIRECTORY_DCIM");
                                    using (AndroidJavaObject dcim = Environment.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", dirTypeCamera)) {
                                        // The target folder is the public DCIM directory plus
                                        // "/Camera/", and it is created if it does not exist.
                                        string dstFolderPath = dcim.Call<string>("toString") + "/Camera/";
                                        if (!System.IO.Directory.Exists(dstFolderPath)) {
                                            System.IO.Directory.CreateDirectory(dstFolderPath);
                                        }
                                        dstFolderPath += fileName;
                                        FileSystem.FileWriteByFullPath(dstFolderPath, pngData);

                                        // 画像ファイルパス
                                        string[] path = new string[]{dstFolderPath};
                                        // MIMEタイプ
                                        string[] mimeType = new string[]{"image/png"};
                                        // 保存完了時に通知を行うコールバック
                                        AndroidJavaRunnable onScanCompleted = null;

                                        // scanFile asks Android's media scanner to index the
                                        // written file so gallery apps list it. The null callback
                                        // means no completion notice comes back.
                                        MediaScannerConnection.CallStatic("scanFile", contextObject, path, mimeType, onScanCompleted);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch {
            }
        }
    }
	
	public static void SetClipBoard(string text)
	{
		// Null text is ignored; any other string, including an empty one, is copied.
		if(text != null)
		{
			UuidPlugin.setClipBoard(text);
		}
	}
	
	public static void CleanIconBadge()
	{
	}
    
    /// 脱獄やルート化の有無
    public static bool IsRooted()
    {
        return false;
    }
	
	public static void KpiGemBuy(int val)
	{
		// 未対応
	}
    
    /// 正規品確認 v6021
    public static int SeikihinKakunin6021(ref bool c7604)
    {
        // t records how far the check got. -1 means the UnityPlayer class lookup failed; 101 to
        // 407 mark the last step reached before an exception; 505 means the install did not come
        // from com.android.vending; 0 means the check passed or the BuildConfig class could not be
        // read; 609, 610 and 611 mark an empty, mismatched or unexpected application ID.
        int t = -1;
        try
        {
            
            using (AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // Each step's code is assigned before the next Java call, so when that call
                // throws, the outer catch returns the code of the step that failed.
                t = 101;
                using (AndroidJavaObject curAct = jcls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    t = 202;
                    using (AndroidJavaObject curContext = curAct.Call<AndroidJavaObject>("getApplicationContext"))
                    {
                        t = 303;
                        using (AndroidJavaObject pm = curContext.Call<AndroidJavaObject>("getPackageManager"))
                        {
                            t = 404;
                            string packName = curContext.Call<string>("getPackageName");
                            t = 405;
                            if(!string.IsNullOrEmpty(packName))
                            {
                                t = 406;
                                string installerName = pm.Call<string>("getInstallerPackageName", packName);
                                t = 407;
                                // A null installer (for example, a sideloaded install) or any
                                // other installer returns 505 and leaves c7604 unchanged.
                                if(installerName == null || !installerName.Equals("com.android.vending"))
                                {
                                    // 検査対象外
                                    t = 505;
                                }
                                else
                                {
                                    // 0 is set before the BuildConfig lookup, so a successful
                                    // match and the catch path below both return 0 with c7604 set
                                    // to true.
                                    t = 0;
                                    try
                                    {
                                        // If this class or its APPLICATION_ID cannot be read, the
                                        // catch block sets c7604 to true and keeps t at 0.
                                        using (AndroidJavaClass da = new AndroidJavaClass("com.syvolor.aegis.BuildConfig"))
                                        {
                                            string variationsId = da.GetStatic<string>("APPLICATION_ID");
                                            if(string.IsNullOrEmpty(variationsId))
                                            {
                                                // 検査対象外
                                                t = 609;
                                            }
                                            else if(variationsId.Equals(packName))
                                            {
                                                // The ID must both equal the runtime package name
                                                // and contain one of three name fragments; otherwise
                                                // the result is 611.
                                                if(variationsId.Contains("jp.co.valbenix")
                                                || variationsId.Contains("jp.co.alrenix")
                                                || variationsId.Contains("elnea"))
                                                {
                                                    // 正規品確認
                                                    c7604 = true;
                                                }
                                                else
                                                {
                                                    // セキュリティ違反
                                                    t = 611;
                                                }
                                            }
                                            else
                                            {
                                                // セキュリティ違反
                                                t = 610;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        //これで開発中の場合はnullになる・・・はず
                                        t = 0;
                                        // 正規品確認
                                        c7604 = true;
                                    }
                                }
                            }
                            
                        }
                    }
                }
            }
        }
        catch
        {
            
        }
        
        // This method only ever sets c7604 to true, so on every other path the caller's initial
        // value is kept.
        return t;
    }
}
