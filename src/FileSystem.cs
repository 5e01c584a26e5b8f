/*
 * Stores game save data as files in a per-app "/Contents/" directory. Serialized objects are
 * written either uncompressed with an "_org" suffix or compressed, and read back in that same
 * order of preference. Most writes land in files prefixed "tmp_" that FinalyzeSaveTemp later
 * renames to the save-folder prefix, recording each file's write time and size in PlayerPrefs so
 * ReadCompressObj can flag a plain save that changed some other way. Save files also go to and
 * from a server: outgoing data is wrapped in a JSON map, and incoming Base64 blobs must share a
 * trailing 4-byte check value before they are written. Local saves can be copied to a per-user
 * "back_" folder and restored from it, and the broken-save flag and pending reload gifts are
 * static state shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Ionic.Zlib;

using UnityEngine;

using MiniJSON;



public class FileSystem : MonoBehaviour
{
    #region Serialize
	/// <summary>
	/// Suffix for the uncompressed form of a save file; cvtSafeName strips it so the plain and
	/// compressed forms of one save share a single PlayerPrefs key.
	/// </summary>
	protected const string orgFileKey					= "_org";

    /// <summary>
    /// Cached contents directory; it stays null or empty until resolution succeeds, so each
    /// FilePath access tries again until then.
    /// </summary>
    private string filePath = null;

    //セーブファイルを置くディレクトリ名
    private const string contentsFolder = "/Contents/";

	/// <summary>
	/// Set by ReadCompressObj when a plain save no longer matches its recorded time and size;
	/// IsBrokenSave reads and clears it, and CleanSafeSave resets it.
	/// </summary>
	private static bool isBrokenSave					= false;

    /// <summary>
    /// Passed to SaveManager.ReadSaveFile when data is converted for the server; it stays 0 until
    /// CreateServerChecker runs.
    /// </summary>
    private uint serverSaveChecker						= 0;

    //復帰プレゼント
    private static Dictionary<uint, int> reloadGifts	= null;

	#endregion

    /// <summary>
    /// Prefix for staged files, which finalyzeSaveTemp renames to the save-folder prefix.
    /// </summary>
    private const string tmpSaveFolder = "tmp_";

    public string FilePath
    {
        get
        {
			// Resolution is tried at most six times while the result is empty (retry goes from 4
			// down to -1 before the break). If every attempt fails, the empty string is returned,
			// and callers then form bare relative names such as FilePath + fName = fName.
			int retry = 5;
			while(string.IsNullOrEmpty(filePath)) {
				filePath = this.fileContentsPath;
				if(--retry < 0) break;
			}
			return filePath;
        }
    }

    /// <summary>
    /// Resolves the platform's private storage directory, appends "/Contents/" and creates the
    /// folder if needed. On iOS the temporary cache path is used; on any other platform the current
    /// Android activity is asked for its canonical files directory, with persistentDataPath as the
    /// fallback. Every exception, including the Java calls failing, is swallowed, and the empty
    /// string is returned.
    /// </summary>
    private string fileContentsPath
    {
        get
        {
			string dstDir = string.Empty;
			try {
				string dir;
		        if (Application.platform == RuntimePlatform.IPhonePlayer)
		        {
					dir = Application.temporaryCachePath;
				}
				else
				{
					dir = null;
					using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using(AndroidJavaObject a = jc.GetStatic<AndroidJavaObject>("currentActivity")) { 
							using(AndroidJavaObject f = a.Call<AndroidJavaObject>("getFilesDir")) {
								dir = f.Call<string>("getCanonicalPath");
							}
						}
					}
					if (string.IsNullOrEmpty(dir)) {
						dir = Application.persistentDataPath;
					}
				}

				if (!string.IsNullOrEmpty(dir)) {
					// Joining doubles the slash when dir already ends in one, for example
					// "/data/files/" plus "/Contents/" gives "/data/files//Contents/", which
					// Replace turns into "/data/files/Contents/".
					dstDir = string.Format("{0}{1}", dir, contentsFolder).Replace("//", "/");
					if(!Directory.Exists(dstDir)) Directory.CreateDirectory(dstDir);
				}
			}catch {
			}
            return dstDir;
        }
    }
    /// <summary>
    /// Returns the same directory as FilePath, so both branches of isCache in MakeDocumentSavePath
    /// resolve to the same place.
    /// </summary>
    public string getDocumentFilePath()
    {
        return FilePath;
    }

    /// <summary>
    /// The save-folder value plus an underscore. It is used as a file-name prefix, not a
    /// subdirectory, because callers append it straight after FilePath.
    /// </summary>
    protected string getSaveFolder
    {
        get
        {
            string folder = WorldData.SaveData.GetSaveFolder;
            folder = folder + "_";
            return folder;
        }
    }

    #region Function MonoBehaviour

    void Awake()
    {
        // Resolves and caches the directory as soon as the component wakes, so later file calls
        // reuse it.
        filePath = FilePath;
    }

    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    void OnApplicationQuit()
    {
        Resources.UnloadUnusedAssets();
	}

    #endregion
    //--------------------------------------------------------------
	#region Function

    /// <summary>
    /// 指定ファイルが存在するかどうか
    /// </summary>
    public bool IsFileExists(string fName)
    {
        // The name is appended with no separator; this relies on FilePath ending in '/'.
        string fPath = FilePath + fName;
        return File.Exists(fPath);
    }

    /// <summary>
    /// 指定ファイルを削除する
    /// </summary>
    public void DeleteFile(string fName)
    {
        string fPath = FilePath + fName;
        // File.Delete does nothing when the file is absent, but it throws for an invalid path or a
        // missing directory.
        File.Delete(fPath);
    }

	/// <summary>
    /// Delete multiple files
    /// </summary>
	public void DeleteFiles(string namePattern)
	{
        // namePattern is a Directory.GetFiles wildcard such as a prefix followed by "ws*"; the
        // returned entries are already full paths, so they go straight to File.Delete.
        string[] files = Directory.GetFiles(FilePath, namePattern);
		foreach( string f in files ) {
			File.Delete(f);
		}
	}

    /// <summary>
    /// 指定したパスにデータを書き込む
    /// </summary>
    public bool WriteFile(string fName, byte[] byteArray)
    {
        // Returns false instead of throwing, because FileWriteByFullPath catches every exception.
        string fPath = FilePath + fName;
        return FileWriteByFullPath(fPath, byteArray);
    }

    public string MakeDocumentSavePath(string argName, bool footOrg, bool dirTmp, bool isCache)
    {
        // The file name is "tmp_" or the save prefix, then argName, then "_org" when footOrg is
        // set. With prefix "s1_", argName "wsA", footOrg true and dirTmp false, the result is
        // FilePath + "s1_wsA_org".
        string saveFolder;
        if (dirTmp)
        {
            saveFolder = tmpSaveFolder;
        }
        else
        {
            saveFolder = getSaveFolder;
        }
        string fName = saveFolder + argName;
        string fPath;
        if (isCache)
        {
            fPath = FilePath + fName;
        }
        else
        {
            fPath = getDocumentFilePath() + fName;
        }
		if (footOrg) fPath += orgFileKey;
        return fPath;
    }

    public static bool FileWriteByFullPath(string path, byte[] byteArray)
    {
        // FileMode.Create truncates an existing file or creates a new one; any exception,
        // including a null array, gives false.
        bool ret = false;
        try {
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                fs.Write(byteArray, 0, byteArray.Length);
                fs.Close();
                ret = true;
            }
        } catch {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// 指定したパスのファイルからデータを読み込む
    /// </summary>
    public byte[] ReadFile(string fName)
    {
        return readFile(FilePath, fName);
    }

    private byte[] readFile(string path, string fName)
    {
        // The whole file is read into one array sized from fs.Length. A missing file, an open
        // failure or a read error all return null, so callers cannot tell absence from failure. An
        // empty file gives a zero-length array, which readCryptoFunc turns into no object.
        string fPath = path + fName;
        byte[] byteArray = null;

        try {
            using (FileStream fs = new FileStream(fPath, FileMode.Open))
            {
                try {
                    byteArray = new byte[fs.Length];
                    fs.Read(byteArray, 0, byteArray.Length);
                } catch {
                    // ファイル読み込みエラー時は null を返す。
                    byteArray = null;
                }
            }
        } catch (Exception) {
            byteArray = null;
        }

        return byteArray;
    }

    /// <summary>
    /// ファイルの暗号化して save
    /// </summary>
    private delegate bool writeFunc(string fn, byte[] ba);
    public bool WriteCryptoObj(string fName, object obj)
    {
        // Serializes obj with BinaryFormatter, passes the bytes through Cipher.EncryptArray and
        // stores them under fName through WriteFile; ReadCryptoObj reverses these steps.
        return writeCryptoFunc(WriteFile, fName, obj);
    }

    private bool writeCryptoFunc(writeFunc func, string fName, object obj)
    {
        // The writer delegate receives the whole encrypted array at once, so any writer with this
        // signature can reuse the same serialize-then-encrypt steps.
        MemoryStream mso = new MemoryStream();
        BinaryFormatter bfo = new BinaryFormatter();

        bfo.Serialize(mso, obj);
        byte[] byteArray = Cipher.EncryptArray(mso.ToArray());
        mso.Dispose();

        bool ret = func(fName, byteArray);
        byteArray = null;
        return ret;
    }

	private bool writeBufGip(string argName, byte[] buf)
	{
		// Compresses buf into the save-prefixed name without "_org", which is the name readObjGip
		// reads.
		string saveFolder = getSaveFolder;
		string fName = saveFolder + argName;
        string fPath = FilePath + fName;
		return CompressZip.Compress(fPath, buf);
	}

	private bool writeObjGip(string argName, object obj)
    {
        // Serializes obj and compresses it to FilePath plus the save prefix plus argName;
        // WriteCompressObj uses this as its fallback.
        string saveFolder = getSaveFolder;
        string fName = saveFolder + argName;

        MemoryStream mso = new MemoryStream();
        BinaryFormatter bfo = new BinaryFormatter();

        bfo.Serialize(mso, obj);
        string fPath = FilePath + fName;
		bool ret = CompressZip.Compress(fPath, mso.ToArray());
        mso.Dispose();
        return ret;
    }

    /// <summary>
    /// 圧縮無しファイルの退避
    /// </summary>
    private bool writeObjSimpleFile(string argName, object obj)
    {
        // Serialization goes unencrypted through WriteFile into a staged plain file.
        return writeObjFunc(WriteFile, argName, obj);
    }

    private bool writeObjFunc(writeFunc func, string argName, object obj)
    {
		// The result is "tmp_" + argName + "_org", so the plain copy reaches its final
		// save-prefixed name only when finalyzeSaveTemp renames it.
		string saveFolder = tmpSaveFolder;
		string fName = saveFolder + argName;

		MemoryStream mso = new MemoryStream();
		BinaryFormatter bfo = new BinaryFormatter();

		bfo.Serialize(mso, obj);
		byte[] work = mso.ToArray();
		mso.Dispose();
		bool ret = func(fName + orgFileKey, work);
		work = null;
		return ret;
    }

    /// <summary>
    /// ファイルの圧縮して save
    /// </summary>
    public bool WriteCompressObj(string fName, object obj)
    {
		bool ret;
		// The plain staged file is tried first, and the compressed file is written directly under
		// the save prefix only when that write fails. After a successful plain write, nothing
		// reaches the save-prefixed name until FinalyzeSaveTemp runs.
		ret = writeObjSimpleFile(fName, obj);
		if(!ret) ret = writeObjGip(fName, obj);
		return ret;
	}

    /// <summary>
    /// ファイルの暗号化した load
    /// </summary>
    private delegate bool testExist(string fn);
    private delegate byte[] readFunc(string fn);
    public object ReadCryptoObj(string fName, bool silentFlag = false)
    {
        // With silentFlag set, a missing file returns null without any open attempt; otherwise the
        // read is attempted, and a missing file still yields null through readFile.
        return readCryptoFunc(true, IsFileExists, ReadFile, fName, silentFlag);
    }

    /// <summary>
    /// cf chooses whether to decrypt, which lets readObjSimpleFile reuse this path for plain files.
    /// Null data, empty data and data that fails to deserialize all yield null.
    /// </summary>
    private object readCryptoFunc(bool cf, testExist tFunc, readFunc rFunc, string fName, bool silentFlag = false)
    {
        // ファイル読み込み処理.
        object obj = null; 

        if (silentFlag && !tFunc(fName)) return null;
            
        byte[] byteArray = rFunc(fName);

        if (byteArray != null)
        {
            if(byteArray.Length>0)
            {
                if (cf) byteArray = Cipher.DecryptArray(byteArray);
                if ((obj = deserializeArray(byteArray)) == null) {
        			}
        	}
		}

        return obj;
    }

    private object readObjGip(string argName, bool silentFlag = false)
    {
		// Decompresses the save-prefixed file with CompressZip and deserializes the result; a null
		// result from decompression gives null here.
		string saveFolder = getSaveFolder;
		string fName = saveFolder + argName;
		object obj = null; 

        if (silentFlag && !IsFileExists(fName)) return null;
        
        string fPath = FilePath + fName;
        
        byte[] byteArray = CompressZip.Decompress(fPath);

        if ((obj = deserializeArray(byteArray)) == null) {
			}
        return obj;
    }

    private object deserializeArray(byte[] byteArray)
    {
        object obj = null;

        // ファイル読み込み処理.
        if (byteArray != null)
        {
            if(byteArray.Length>0)
            {
                MemoryStream ms = new MemoryStream(byteArray);
                BinaryFormatter bf = new BinaryFormatter();

                // Only end-of-stream and serialization errors become null; any other exception
                // reaches the caller.
                try
                {
                    obj = bf.Deserialize(ms);
                }
                catch (System.Exception e) 
                {
                    if (e is EndOfStreamException || e is SerializationException) {
						obj = null;
                    } else {
						throw;
					}
                }
                ms.Dispose();
            }
        }

        return obj;
    }

    private object readObjSimpleFile(string argName, bool silentFlag = false)
    {
		// Reads the save prefix + argName + "_org" file without decryption, which is the name
		// writeObjFunc stages and finalyzeSaveTemp produces.
		string saveFolder = getSaveFolder;
		string fName = saveFolder + argName;
		fName += orgFileKey;
        return readCryptoFunc(false, IsFileExists, ReadFile, fName, silentFlag);
    }

    public static bool IsBrokenSave
    {
        get
        {
            // The flag is read once: the first read after a mismatch returns true and clears it,
            // and later reads return false until ReadCompressObj sets it again.
            if (isBrokenSave)
            {
                isBrokenSave = false;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 圧縮したファイルの load
    /// </summary>
    public object ReadCompressObj(string argName, bool silentFlag = false)
	{
        // fname is the save-prefixed name and is used only for the consistency check. The plain
        // "_org" file is read silently first, and the compressed file is the fallback. chkFlag is
        // cleared only when the plain file supplied the object, so only that form is checked and a
        // compressed read never sets the broken flag.
        string saveFolder = getSaveFolder;
		string fname = saveFolder + argName;
		bool chkFlag = true;
		object obj = readObjSimpleFile(argName, true);
		if (obj == null)
		{
	        obj = readObjGip(argName, silentFlag);
		}
		else
		{
			chkFlag = false;
		}
        // The object is returned even when the check fails. For example, a recorded entry with
        // size 1200 for a file that now has 1180 bytes makes IsSafeSave false and sets
        // isBrokenSave.
        if (obj != null && !chkFlag && !IsSafeSave(fname))
        {
            // セーブの整合性チェック
            isBrokenSave = true;
        }
        return obj;

	}

    public void CreateServerChecker()
    {
        // Up to ten random values are drawn and the first nonzero one is kept; if all ten are
        // zero, a fixed nonzero constant is used, so the checker is never 0 after this call.
        for (int i = 0; i < 10; ++i)
        {
            serverSaveChecker = (uint)UnityUtility.Random();
            if (serverSaveChecker != 0) return;
        }
        serverSaveChecker = 6503;
    }

    public string ConvertServerData(string fname)
    {
		byte[] byteArray = null;
		// Names containing WorldData.fileNameVersion are read from their local "_org" file and
		// sent as UTF-8 text. If that file is missing, byteArray stays null and null is returned.
		// Other names come from SaveManager.ReadSaveFile with serverSaveChecker and are Base64
		// encoded.
		bool makeVersion = fname.Contains(WorldData.fileNameVersion);
        if (makeVersion)
        {
            string saveFolder = getSaveFolder;
            string fName = saveFolder + fname + orgFileKey;
            if (byteArray == null) byteArray = ReadFile(fName);
            if (byteArray == null) makeVersion = false;
        }
		else
		{
            byteArray = SaveManager.ReadSaveFile(fname, serverSaveChecker);
		}

        if (byteArray == null) return null;

        // The JSON always holds a single entry, keyed by the requested name.
        Dictionary<string, string> save_data = new Dictionary<string, string>();
		if (makeVersion)
		{
			// byte2strVer returns null when decoding fails, and the entry then holds null.
			save_data[fname] = byte2strVer(byteArray);
		}
		else
		{
			save_data[fname] = Convert.ToBase64String(byteArray);
		}
        byteArray = null;

        string base64EncodedString = Json.Serialize(save_data);

        return base64EncodedString;
    }

    //復帰プレゼント
    public static void ClearReloadGift()
    {
        reloadGifts = null;
    }

    public static void AddReloadGift()
    {
        // Gifts are granted only to a living player whose IsDeadViewPC is false. Entries with a
        // zero id or count, unknown items, and items whose category is not below
        // ArticleCategory.Charges are skipped. reloadGifts is cleared whenever it was nonempty,
        // whether or not the player check passed, so each batch is applied at most once.
        if (reloadGifts != null && reloadGifts.Count > 0)
        {
            HumanData human = WorldData.PlayerData;
            if (human != null && !human.IsDeadViewPC && human.IsLiving)
            {
                foreach (KeyValuePair<uint, int> item in reloadGifts)
                {
                    uint item_id = item.Key;
                    int item_num = item.Value;

                    if (item_id > 0 && item_num > 0)
                    {
                        MasterItem itemData = Master.GetItemRecord(item_id);
                        if (itemData != null)
                        {
                            if (itemData.Category < ArticleCategory.Charges)
                            {
                                human.AddItem(item_id, item_num);
                            }
                        }
                    }
                }
            }
            reloadGifts = null;
        }
    }

    public bool RecoverWorldFromServer(Dictionary<string, object> server)
    {
        // Local saves are wiped, with a backup, before any server file is written. Any failure
        // below exits with false and leaves the files already written in place. Otherwise ret
        // reflects the last "ws" entry handled.
        DeleteLocalSaveData();

        bool ret = false;
        string saveFolder = getSaveFolder;
        uint saveChecker = 0;
        foreach(KeyValuePair<string, object> pairItem in server)
        {
            if (pairItem.Key.Equals("reload_gift"))
            {
                Dictionary<string, object> reloadGift = pairItem.Value as Dictionary<string, object>;
                if (reloadGift != null)
                {
                    reloadGifts = new Dictionary<uint, int>();
                    foreach (KeyValuePair<string, object> tmp in reloadGift)
                    {
                        Dictionary<string, object> rg = tmp.Value as Dictionary<string, object>;
                        if (rg != null && rg.ContainsKey("item_id") && rg.ContainsKey("item_count"))
                        {
                            // Both values must arrive as numeric strings; the cast throws for a
                            // non-string value, and the Parse calls throw for non-numeric text.
                            // Repeated ids have their counts summed.
                            uint item_id = uint.Parse((string)rg["item_id"]);
                            int item_count = int.Parse((string)rg["item_count"]);
                            if (reloadGifts.ContainsKey(item_id))
                                reloadGifts[item_id] += item_count;
                            else
                                reloadGifts.Add(item_id, item_count);
                        }
                    }
                }
                continue;
            }

            // Besides "reload_gift", only keys beginning with "ws" are written; all other keys are
            // ignored.
            string key = pairItem.Key.Substring(0, 2);
            if (key == "ws")
            {
				byte[] byteArray;
				// Version entries arrive as plain text. A current version is written as UTF-8 to
				// the "_org" name and the loop moves on, while any other version falls through to
				// the Base64 handling below.
				if (pairItem.Key.Contains(WorldData.fileNameVersion))
				{
                    //バージョンデータはサーバーから変換なしでくるので変換不要

                    SaveVersion work = new SaveVersion((string)pairItem.Value);
                    if (work.IsCurrentVersion)
                    {
                        byteArray = System.Text.Encoding.UTF8.GetBytes((string)pairItem.Value);
                        if (WriteFile(saveFolder + pairItem.Key + orgFileKey, byteArray))
                        {
                            ret = true;
                            continue;
                        }
                        ret = false;
                        break;
                    }
				}

                // Names accepted by WorldData.IsSkipSaveFile are dropped without changing ret.
                if (WorldData.IsSkipSaveFile(pairItem.Key)) {
                    continue;
                }

                byteArray = Convert.FromBase64String((string)pairItem.Value);

                // Each blob must end in a 4-byte little-endian check value, and a blob of 4 bytes
                // or fewer fails the whole recovery. For a 10-byte blob ending in
                // 0x01,0x00,0x00,0x00, the check is 1 and the blob is trimmed to 6 bytes before
                // writing.
                int count = byteArray.Length;
                if (count > 4)
                {
                    count -= 4;

                    uint chk = (uint)(byteArray[count + 0]) & 0xFF;
                    chk |= (uint)(byteArray[count + 1] << 8) & 0xFF00;
                    chk |= (uint)(byteArray[count + 2] << 16) & 0xFF0000;
                    chk |= (uint)(byteArray[count + 3] << 24) & 0xFF000000;
                    // The first nonzero check becomes the reference for every later file; a zero
                    // first check or any later mismatch aborts with false.
                    if (saveChecker == 0)
                    {
                        if (chk != 0)
                        {
                            saveChecker = chk;
                        }
                        else
                        {
                            ret = false;
                            break;
                        }
                    }
                    else if (saveChecker != chk)
                    {
                        ret = false;
                        break;
                    }

                    Array.Resize(ref byteArray, count);

                }
                else
                {
                    ret = false;
                    break;
                }

                if (WriteFile(saveFolder + pairItem.Key, byteArray))
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                    break;
                }
            }
        }
        return ret;
    }

    public bool LoadInitialData()
    {
		// A random initial data set is chosen, and each expected save file is copied from
		// ResourceLoad under the save prefix; the first missing resource or failed write aborts.
		// An empty name list also leaves ret false. Every failure ends in deleting local saves
		// with a backup.
		bool ret = false;

		List<string> fnames = new List<string>();
		ResourceLoad.SelectRandomInitialData();

		foreach (string inName in WorldData.GetSaveFileNames(false) ) {

			byte[] byteArray = ResourceLoad.InitialData(inName);

			if (byteArray != null) {
                string outPath = getSaveFolder + inName;
                if (!WriteFile(outPath, byteArray)) {
					ret = false;
					break;
				}
				else
				{
					ret = true;
					fnames.Add(outPath);
				}
			} else {
				ret = false;
				break;
			}
		}
		if (ret)
		{
            // After a full copy, any save-prefixed "ws" file that was not just written is removed
            // before WorldData.Load runs.
            string[] files = Directory.GetFiles(FilePath, getSaveFolder + "ws*");
            foreach (string f in files)
            {
                // GetFiles returns full paths while fnames holds bare names, so each path is cut
                // to its file name before comparison.
                string b = Path.GetFileName(f);
                if (fnames.FindIndex((string n) => { return (n==b); } ) < 0)
                {
                    File.Delete(f);
                }
            }

            if(WorldData.Load(true))return true;
        }

        DeleteLocalSaveData();
        return false;
	}

    public void DeleteLocalSaveData(bool backup = true)
    {
        // The backup must come first, because it copies from the same directory that the deletes
        // below clear. Mail files, save-prefixed "ws" files and local PC files are then removed,
        // and GameSystem's event points, server save condition and notice info are reset.
        if(backup)backupLocalSaveData();

        this.DeleteFiles(User.mailFile + "*");
        this.DeleteFiles(getSaveFolder + "ws*");

        this.DeleteLocalSavePC();

        GameSystem.Instance.ResetLocalEventPoint();
        GameSystem.Instance.ResetServerSaveCondition();
        GameSystem.Instance.ResetNoticeInfo();

        // レンタル未対応端末から復帰した場合を想定して、攻撃力UpおまけのIDをクリアしておく
        WorldData.SaveData.ResetRentalWeaponId();
    }

    public void DeleteLocalSavePC()
    {
        this.DeleteFiles(getSaveFolder + WorldData.localPcSaveFileName + "*");
    }

    private string getLocalname()
    {
        // Returns the stored account's "user_name" entry, or null when there is no account or no
        // such entry.
        Dictionary<string, string> account = WorldData.LoadLocalAccount();
        if (account != null)
        {
            string TAG = "user_name";
            if (account.ContainsKey(TAG))
            {
                return account[TAG];
            }
        }
        return null;
    }
    /**
     * ユーザーのオリジナルという前提
     */
    private bool backupLocalSaveData()
    {
        // Copies the account, save "ws", mail and local PC files into FilePath + "back_" + user
        // name + "/", replacing older copies there. With no user name, or when the folder cannot
        // be created, nothing is copied and false is returned.
        string localName = getLocalname();
        if (!string.IsNullOrEmpty(localName))
        {
            string back_dir = makeBackupFolder(localName);
            if (!string.IsNullOrEmpty(back_dir))
            {
                string src_dir = getDocumentFilePath();
                this.copyLocalSaveFile(src_dir, back_dir, WorldData.FileNameAccount + "*");
                this.copyLocalSaveFile(src_dir, back_dir, getSaveFolder + "ws*");
                this.copyLocalSaveFile(src_dir, back_dir, User.mailFile + "*");
                this.copyLocalSaveFile(src_dir, back_dir, getSaveFolder + WorldData.localPcSaveFileName + "*");
                return true;
            }
        }
        return false;
    }

    private string makeBackupFolder(string localName)
    {
        string back_dir = string.Format("{0}back_{1}/", FilePath, localName);
        if (!Directory.Exists(back_dir))
        {
            try
            {
                Directory.CreateDirectory(back_dir);
            }
            catch
            {
                back_dir = null;
            }
		}
        return back_dir;
	}

    private int copyLocalSaveFile(string srcDir, string dstDir, string pattern)
    {
        // Copies every match, replacing existing targets, and returns the number copied; any
        // exception returns 0 even when some files were already copied.
        int ret = 0;
        try {
            string[] srcFiles = Directory.GetFiles(srcDir, pattern);
            if (srcFiles.Length > 0)
            {
                foreach (string sf in srcFiles)
                {
                    string df = dstDir + Path.GetFileName(sf);
                    if (File.Exists(df))
                    {
                        File.Delete(df);
                    }
                    File.Copy(sf, df);
                    ret++;
                }
            }
        } catch {
            ret = 0;
        }
        return ret;
    }

    /**
     * 1 ユーザーからログアウト前の保存場所に移動.
     */
    public bool UndoLocalSaveData()
    {
        // The backup folder is copied into the contents directory and then emptied. The result is
        // true only when more than 24 files were restored. With no user name, no folder, or
        // nothing copied, local saves are deleted without making a new backup.
        string localName = getLocalname();
        if (!string.IsNullOrEmpty(localName))
        {
            string back_dir = string.Format("{0}back_{1}/", FilePath, localName);
            if(Directory.Exists(back_dir))
            {
                string pattern = "*";
                int c;
                string dst_dir = getDocumentFilePath();
                if ((c = this.copyLocalSaveFile(back_dir, dst_dir, pattern)) > 0)
                {
                    string[] srcFiles = Directory.GetFiles(back_dir, pattern);
                    foreach (string sf in srcFiles)
                    {
                        File.Delete(sf);
                    }
					if(c>24) return true;
					else return false;
                }
            }
        }
        DeleteLocalSaveData(false);
        return false;
    }

    public void CreateSaveTemp()
    {
        // Clears leftover staged "tmp_ws" files so that a new save starts from an empty staging
        // set.
        DeleteFiles(tmpSaveFolder + "ws*");
    }

    public void FinalyzeSaveTemp(bool delOrg)
    {
        finalyzeSaveTemp(FilePath, delOrg);
    }

    private int finalyzeSaveTemp(string targetPath, bool delOrg)
    {
        // Renames every "tmp_" file to the save prefix, replacing any existing target; with prefix
        // "s1_", "tmp_wsA_org" becomes "s1_wsA_org". PlayerPrefs is saved once after all files are
        // recorded. Any exception returns 0 and leaves the remaining files staged.
        int ret = 0;
        try
        {
            int timeChange = 0;
            string[] srcFiles = Directory.GetFiles(targetPath, tmpSaveFolder + "*");
            if (srcFiles.Length > 0)
            {
                foreach (string sf in srcFiles)
                {
                    string temp = Path.GetFileName(sf);
                    string df = targetPath + temp.Replace(tmpSaveFolder, getSaveFolder);
                    if (File.Exists(df))
                    {
                        File.Delete(df);
                    }
                    File.Move(sf, df);
                    // When delOrg is set and a compressed file was moved, its older "_org" sibling
                    // is deleted, so ReadCompressObj, which prefers the plain file, reads the new
                    // data.
                    if(delOrg && !df.Contains(orgFileKey))
                    {
                        string delOrgFile = df + orgFileKey;
                        if (File.Exists(delOrgFile))
                        {
                            File.Delete(delOrgFile);
                        }
                    }
                    ret++;
                    temp = Path.GetFileName(df);
					// The file's time and size are recorded under its final name, which is what
					// IsSafeSave later compares.
					UpdateSafeSave(temp);
					timeChange++;
                }
                // なんかフラグッ立った場合のみファイル時間をセーブ.
                if (timeChange != 0) PlayerPrefs.Save();
            }
        }
        catch
        {
            ret = 0;
        }
        return ret;
    }

	public static bool IsSafeSave(string fname)
	{
        // Compares the "_org" file's current write time and size with the "time,size" entry stored
        // under its cvtSafeName key. The result is true when both match or when no entry exists,
        // and false when the file is missing, the entry is malformed, or either value differs.
        // Int64.Parse throws if the stored size is not numeric.
        string lastTime = getSaveTime(fname, true);
        if(!string.IsNullOrEmpty(lastTime))
        {
            string lastSave = PlayerPrefs.GetString(cvtSafeName(fname), string.Empty);
            if(string.IsNullOrEmpty(lastSave))
            {
                // 今のところ settings.dat だけここに含まれます。
                // settings.dat はセーブ完了後に更新するので、
                // ここがヒットするということは、更新はされているけど
                // 完了していない状態です。
                return true;
            }

            string[] fdata = lastSave.Split(new char[] { ',' });
            if(fdata != null && fdata.Length >= 2)
            {
                string sTime = fdata[0];
                long sSize = Int64.Parse(fdata[1]);

                if (lastTime.Equals(sTime))
                {
                    long fsize = getSaveSize(fname, true);
                    if (sSize == fsize)
                    {
                        // 時刻 && ファイルサイズに変化なし
                        return true;
                    }
                }
            }
		}
		return false;
	}

    public static void CleanSafeSave()
    {
        // Deletes the stored entries for every save file name and for the local PC save, then
        // clears the broken flag; timeChange is always positive, so PlayerPrefs is always saved.
        int timeChange = 0;
        List<string> svfname = WorldData.GetSaveFileNames(false);
        foreach(var item in svfname)
        {
            string key = cvtSafeName(item);
            PlayerPrefs.DeleteKey(key);
            timeChange++;
        }

        //WorldData.SaveData分も消去
        PlayerPrefs.DeleteKey(cvtSafeName(WorldData.localPcSaveFileName));
        timeChange++;

        isBrokenSave = false;

        if(timeChange>0)
        {
            PlayerPrefs.Save();
        }
    }

	public static bool UpdateSafeSave(string fname)
	{
		// セーブファイルに変化ありかどうか
        string lastTime = getSaveTime(fname, false);
        if(!string.IsNullOrEmpty(lastTime))
        {
            long sSize = getSaveSize(fname, false);
            string lastInfo = string.Format("{0},{1}", lastTime, sSize.ToString());
            PlayerPrefs.SetString(cvtSafeName(fname), lastInfo);
            return true;
		}
		return false;
	}

    private static string getSaveTime(string fname, bool isOrg)
    {
        if(!string.IsNullOrEmpty(fname))
        {
            string path = cvtFullPath(fname, isOrg);
            if(!string.IsNullOrEmpty(path))
            {
                // DateTime.ToString uses the current culture, so stored and fresh times are
                // compared as culture-formatted text.
                string lastUpdate = File.GetLastWriteTime(path).ToString();
                return lastUpdate;
            }
        }
        return null;
    }

    private static long getSaveSize(string fname, bool isOrg)
    {
		if (!string.IsNullOrEmpty(fname))
		{
			string path = cvtFullPath(fname, isOrg);
			if(!string.IsNullOrEmpty(path))
			{
				FileInfo inf = new FileInfo(path);
				return inf.Length;
			}
		}
        return 0;
    }

    private static string cvtFullPath(string fname, bool isOrg)
    {
        // Adds "_org" when isOrg is set and the name lacks it, then resolves through the shared
        // FileManager. Returns null when there is no manager or the file does not exist, which
        // makes getSaveTime return null and getSaveSize return 0.
        string path = null;
        if (!string.IsNullOrEmpty(fname))
        {
			FileSystem fileManager = GameSystem.Instance.FileManager;
			if(fileManager != null)
			{
				if(isOrg && !fname.Contains(orgFileKey)) fname += orgFileKey;
				if(fileManager.IsFileExists(fname))
				{
					path = fileManager.FilePath + fname;
				}
			}
		}
        return path;
    }

    private static string cvtSafeName(string fname)
    {
        // Strips "_org" and the save prefix, so "s1_wsA_org" and "s1_wsA" both map to the key
        // "wsA".
        if (!string.IsNullOrEmpty(fname))
        {
            FileSystem fileManager = GameSystem.Instance.FileManager;
            
            fname = fname.Replace(orgFileKey, string.Empty);
            fname = fname.Replace(fileManager.getSaveFolder, string.Empty);
        }
        return fname;
    }
	/**
	 * ゲーム開始が最初か
	 */
	public static bool IsFirstPlay()
	{
		// True when no save-prefixed "ws" file exists in the contents directory, and also when
		// GameSystem has no FileManager.
		FileSystem fileManager = GameSystem.Instance.FileManager;
        if (fileManager != null)
        {
            string path = fileManager.getDocumentFilePath();
            string[] files = Directory.GetFiles(path, fileManager.getSaveFolder + "ws*");
            if (files != null && files.Length > 0)
            {
                return false;
            }
		}
		return true;
	}

	private string byte2strVer(byte[] byteArray)
	{
		// Returns null rather than throwing on a decode failure, including when the array is null.
		try {
			return System.Text.Encoding.UTF8.GetString(byteArray);
		} catch {
			return null;
		}
	}

	public bool WriteVersionText(string argName, string ver)
	{
		string saveFolder = tmpSaveFolder;
		string fName = saveFolder + argName;
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(ver);
        // Writes ver as UTF-8 to FilePath + "tmp_" + argName + "_org", staged with the other plain
        // files for finalyzeSaveTemp.
        string fPath = MakeDocumentSavePath(argName, true, true, false);
		bool ret = FileWriteByFullPath(fPath, byteArray);;
		byteArray = null;
		return ret;
    }

    public object ReadVersionText(string argName)
    {
		string saveFolder = getSaveFolder;
		// The plain version text is preferred. When it is absent, unreadable or not the current
		// version, the result is whatever ReadCompressObj deserializes, or null.
		string fName = saveFolder + argName + orgFileKey;
        byte[] byteArray = null;
        if (byteArray == null && IsFileExists(fName)) byteArray = ReadFile(fName);
		string sv = byte2strVer(byteArray);
		if(!string.IsNullOrEmpty(sv))
		{
			SaveVersion svinst = new SaveVersion(sv);
			if(svinst.IsCurrentVersion) return svinst;
		}
        return GameSystem.Instance.FileManager.ReadCompressObj(argName, true);
    }
    #endregion
    //--------------------------------------------------------------
}
