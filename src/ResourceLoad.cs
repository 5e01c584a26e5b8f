/*
 * Loads assets from Resources through one scene instance, with caching, and builds the file paths
 * and names for text, textures, prefabs, effects, character parts and initial data. Awake stores
 * the instance in singleObj, and every static entry point forwards to it. Most of them return null
 * when no instance exists yet. Loads go through load(), which keeps a cache keyed by resource
 * path. Unload empties that cache and asks Unity to free assets that are no longer referenced. The
 * GameObject helpers either return the loaded prefab itself, or return a new instance of it,
 * optionally placed under a parent.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// リソースロードクラス
/// </summary>
public class ResourceLoad : MonoBehaviour
{
    /// <summary>
    /// テキストファイルＰＡＴＨ
    /// </summary>
    const string pathTextfile = "Text/";
    /// <summary>
    /// テクスチャファイルＰＡＴＨ
    /// </summary>
    const string pathTexture = "Texture/";
    /// <summary>
    /// プレファブファイルＰＡＴＨ
    /// </summary>
    const string pathPrefab = "Prefab/";
    /// <summary>
    /// エフェクトファイルＰＡＴＨ
    /// </summary>
    const string pathEffect = "Effects/";
    //-------------------------------
    /// <summary>
    /// ひげテクスチャファイルＰＡＴＨ
    /// </summary>
    const string pathBeardTexture = "Character/Images/Beard/";
    /// <summary>
    /// 土台テクスチャファイルＰＡＴＨ
    /// </summary>
    const string pathFaceBaseTexture = "Character/Images/FaceBase/";
    /// <summary>
    /// テクスチャファイルＰＡＴＨ
    /// </summary>
    const string pathFacePartsTexture = "Character/Images/FaceParts/";
    //-------------------------------
    /// <summary>
    /// キャラクタ手持ちアイテム
    /// </summary>
    const string pathHandItem = "Character/HandItem/";
    //-------------------------------
    /// <summary>
    /// モンスターモデル
    /// </summary>
    const string pathMonsterModel = "Character/monster/";


    protected static ResourceLoad singleObj = null;


    void Awake()
    {
        // The most recently awakened instance wins. The static methods need this assignment to
        // have happened, or most of them return null.
        singleObj = this;
    }

    public static void Unload()
    {
        if (singleObj != null)
        {
            singleObj.unload();
        }
    }


    private void unload()
    {
        if (cache != null)
        {
            // The cache is cleared before UnloadUnusedAssets, because cached references would
            // otherwise keep those assets in use.
            cache.Clear();
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// ファイル読込
    /// </summary>
    /// <param name="path">ファイルＰＡＴＨ</param>
    /// <returns>参照</returns>
    public static UnityEngine.Object Load(string path)
    {
        if (singleObj != null)
        {
            return singleObj.load(path);
        }
        return null;
    }

    /// <summary>
    /// キャッシュ
    /// </summary>
    private Dictionary<string, UnityEngine.Object> cache = null;


    protected UnityEngine.Object load(string path)
    {
        if (cache == null)
        {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        // A key whose stored object reads as null is loaded again, so a failed earlier load is
        // retried on the next call rather than staying cached as null.
        if (cache.ContainsKey(path) == false || cache[path] == null)
        {
            cache[path] = Resources.Load(path);
        }

        return cache[path];
    }

    /// <summary>
    /// テキストファイル読込
    /// </summary>
    /// <param name="fname">ファイル名(拡張子除く)</param>
    /// <returns>ファイル文字列(取得できない場合はnull)</returns>
    public static string Textfile(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.textfile(fname);
        }
        return null;
    }

    protected string textfile(string fname)
    {
        string text = null;
        try
        {
            string path = ResourceLoad.pathTextfile + fname;
            TextAsset txt = (TextAsset)load(path);
            // A missing asset gives a null TextAsset, and a non-text asset fails the cast. Either
            // exception is swallowed, and the method returns null.
            text = txt.text;
        }
        catch (System.Exception)
        {
        }
        return text;
    }


    /// <summary>
    /// テキストファイル読込(配列で返す)
    /// </summary>
	public static string[] Textlines(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.textlines(fname);
        }
        return null;
    }

    protected string[] textlines(string fname)
    {
        string text = textfile(fname);
        if (text != null)
        {
            // 改行コードを\nに統一する前提
            text = text.Replace("\r\n", "\n");
            // \rは\nに置換
            text = text.Replace("\r", "\n");
            return text.Split('\n');
        }
        return null;
    }

    /// <summary>
    /// テクスチャ読込
    /// </summary>
    /// <param name="fname">ファイル名(拡張子除く)</param>
    /// <returns>テクスチャ(取得できない場合はnull)</returns>
    public static Texture2D Texture(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.texture(fname);
        }
        return null;
    }

    protected Texture2D texture(string fname)
    {
        Texture2D tex = null;
        try
        {
            string path = ResourceLoad.pathTexture + fname;
            // An asset that exists but is not a Texture2D throws here and is reported as null.
            tex = (Texture2D)load(path);
        }
        catch (System.Exception)
        {
        }
        return tex;
    }

    /// <summary>
    /// プレファブ読込
    /// </summary>
    /// <param name="fname">ファイル名(拡張子除く)</param>
    /// <returns>プレファブ参照(取得できない場合はnull)</returns>
    public static GameObject Prefab(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.prefab(fname);
        }
        return null;
    }

    protected GameObject prefab(string fname)
    {
        GameObject gameObj = null;
        try
        {
            string path = ResourceLoad.pathPrefab + fname;
            gameObj = (GameObject)load(path);
        }
        catch (System.Exception)
        {
        }
        return gameObj;
    }

    /// <summary>
    /// JSONファイル読込
    /// </summary>
    /// <param name="fname">ファイル名(拡張子除く)</param>
    /// <returns>JSONオブジェクト(取得できない場合はnull)</returns>
    public static Dictionary<string, object> Json(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.json(fname);
        }

        // Without an instance, the JSON file is read straight from the project folder with a
        // FileStream, bypassing Resources and the cache. This path only exists where the Assets
        // folder is present on disk.
        Dictionary<string, object> dict = null;


        string path = "Assets/Resources/Text/" + fname + ".txt";

        // load text from file using FileStream
        try
        {
            using (FileStream f = new FileStream(path, FileMode.Open))
            {
                try
                {
                    byte[] buf = new byte[f.Length];
                    f.Read(buf, 0, buf.Length);
                    f.Close();
                    string jsonStr = System.Text.Encoding.UTF8.GetString(buf);
                    if (string.IsNullOrEmpty(jsonStr) == false)
                    {
                        // A JSON document whose top level is not an object yields null through the
                        // "as" cast.
                        dict = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
                    }
                }
                catch
                {
                    dict = null;
                }
            }
        }
        catch (System.Exception) {
            dict = null;
        }



		return dict;
    }

    protected Dictionary<string, object> json(string fname)
    {
        Dictionary<string, object> dict = null;
        try
        {
            string path = ResourceLoad.pathTextfile + fname;
            TextAsset jsonTxt = (TextAsset)load(path);
            if (jsonTxt != null)
            {
                // Deserialize receives TextAsset.ToString(), which is the asset's text. Top-level
                // JSON that is not an object gives null.
                dict = MiniJSON.Json.Deserialize(jsonTxt.ToString()) as Dictionary<string, object>;
            }
        }
        catch (System.Exception)
        {
        }
        return dict;
    }

    /// <summary>
    /// エフェクト読込
    /// </summary>
    /// <param name="fname">ファイル名(拡張子除く)</param>
    /// <returns>エフェクトオブジェクト(取得できない場合はnull)</returns>
    public static GameObject Effect(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.effect(fname);
        }
        return null;
    }

    protected GameObject effect(string fname)
    {
        GameObject go = null;
        try
        {
            string path = ResourceLoad.pathEffect + fname;
            UnityEngine.Object obj = load(path);
            if (obj != null)
            {
                // A fresh instance is returned on every call. The cached object stays the prefab
                // template.
                go = UnityEngine.Object.Instantiate(obj) as GameObject;
            }
        }
        catch (System.Exception)
        {
        }
        return go;
    }

    /// <summary>
    /// 汎用読込
    /// </summary>
    /// <typeparam name="T">利用オブジェクト型</typeparam>
    /// <param name="fname">ファイルパス</param>
    /// <returns>参照（失敗時はnull）</returns>
    public static T Load<T>(string fname) where T : UnityEngine.Object
    {
        T t = null;
        try
        {
            // Unlike the other static entry points, singleObj is not checked. The null case throws
            // inside the try and comes back as null, and so does a type mismatch through "as".
            t = singleObj.load(fname) as T;
        }
        catch (System.Exception)
        {

        }
        return t;
    }

    /// <summary>
    /// 髪のテクスチャーパス作成
    /// </summary>
    public static string GetHairTexturePath(string fname)
    {
        // The "Texture/Hair/" folder is written out here rather than kept in a constant.
        return "Texture/Hair/" + fname;
    }

    public static string GetBeardTexturePath(string fname)
    {
        return ResourceLoad.pathBeardTexture + fname;
    }

    public static string GetFaceBaseTextureName(ProfileData.FaceBaseType faceBaseType, AppearanceData.SkinColors skinColor)
    {
        // One is added to the skin colour before it is formatted as a number. A skin colour whose
        // numeric value is 0 therefore gives "facebase_<type name>_1".
        return string.Format("facebase_{0}_{1}", faceBaseType, (int)(skinColor + 1));
    }

    public static string GetFaceBaseTexturePath(string fname)
    {
        return ResourceLoad.pathFaceBaseTexture + fname;
    }

    public static string GetBrowTextureName(ProfileData.FacePartsType partsType, HumanData.Expression ex)
    {
        // The expression is written as its number and the parts type as its name. The eyes and
        // mouth helpers follow the same pattern.
        return string.Format("Face{0}Brow_{1}", partsType, (int)ex);
    }

    public static string GetEyesTextureName(ProfileData.FacePartsType partsType, HumanData.Expression ex)
    {
        return string.Format("Face{0}Eyes_{1}", partsType, (int)ex);
    }

    public static string GetMouthTextureName(ProfileData.FacePartsType partsType, HumanData.Expression ex)
    {
        return string.Format("Face{0}Mouth_{1}", partsType, (int)ex);
    }

    public static string GetFacePartsTexturePath(string fname)
    {
        return ResourceLoad.pathFacePartsTexture + fname;
    }

    public static GameObject HandItem(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.handItem(fname);
        }
        return null;
    }

    protected GameObject handItem(string fname)
    {
        GameObject gameObj = null;
        try
        {
            string path = ResourceLoad.pathHandItem + fname;
            // Instantiate with a null asset throws, so a missing hand item comes back as null
            // instead of an error.
            gameObj = UnityEngine.Object.Instantiate(this.load(path)) as GameObject;
        }
        catch (System.Exception)
        {
        }
        return gameObj;
    }

    public static GameObject MonsterModel(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.monsterModel(fname);
        }
        return null;
    }

    protected GameObject monsterModel(string fname)
    {
        GameObject gameObj = null;
        try
        {
            string path = ResourceLoad.pathMonsterModel + fname;
            gameObj = UnityEngine.Object.Instantiate(this.load(path)) as GameObject;
        }
        catch (System.Exception)
        {
        }
        return gameObj;
    }

    /// <summary>
    /// ウィジェットプレファブ読込
    /// </summary>
    /// <returns>プレファブ</returns>
    public static GameObject Widget(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.widget(fname);
        }
        return null;
    }

    protected GameObject widget(string fname)
    {
        // There is no try block here. If prefab() returns null, Instantiate throws, and the
        // exception reaches the caller. The same applies to the Panel, Camera, CharacterBase,
        // CharacterShadow, Particle and Etc helpers below.
        return Instantiate(this.prefab("Widget/" + fname));
    }

    /// <summary>
    /// パネルプレファブ読込
    /// </summary>
    /// <returns>プレファブ</returns>
    public static GameObject Panel(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.panel(fname);
        }
        return null;
    }

    protected GameObject panel(string fname)
    {
        return Instantiate(this.prefab("Panel/" + fname));
    }

    /// <summary>
    /// カメラプレファブ読込
    /// </summary>
    /// <returns>プレファブ</returns>
    public static GameObject Camera(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.localCamera(fname);
        }
        return null;
    }

    protected GameObject localCamera(string fname)
    {
        return Instantiate(this.prefab("Camera/" + fname));
    }

    public static GameObject CharacterBase(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.characterBase(fname);
        }
        return null;
    }

    protected GameObject characterBase(string fname)
    {
        return Instantiate(this.prefab("Character/Base/" + fname));
    }

    public static GameObject CharacterShadow(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.characterShadow(fname);
        }
        return null;
    }

    protected GameObject characterShadow(string fname)
    {
        return Instantiate(this.prefab("Character/Shadow/" + fname));
    }

    public static GameObject Particle(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.particle(fname);
        }
        return null;
    }

    protected GameObject particle(string fname)
    {
        return Instantiate(this.prefab("Particle/" + fname));
    }

    public static GameObject Etc(string fname)
    {
        if (singleObj != null)
        {
            return singleObj.etc(fname);
        }
        return null;
    }

    protected GameObject etc(string fname)
    {
        return Instantiate(this.prefab("Etc/" + fname));
    }


    public static GameObject Item(MasterItem.ItemSize size, Transform parent)
    {
        if (singleObj != null)
        {
            return singleObj.item(size, parent);
        }
        return null;
    }

    protected GameObject item(MasterItem.ItemSize size, Transform parent)
    {
        // The prefab name comes from the enum name, so a size named Small loads
        // "Prefab/Item/ItemSmall".
        GameObject go = Instantiate(this.prefab("Item/Item" + size.ToString()));
        if (go != null)
        {
            if (parent != null)
            {
                // Only the position is reset under the parent. The rotation is kept, unlike
                // interior(), which also resets the local rotation.
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
            }
            return go;
        }
        return null;
    }


    public static GameObject Interior(UnityEngine.Object obj, Transform parent)
    {
        if (singleObj != null)
        {
            return singleObj.interior(obj, parent);
        }
        return null;
    }

    protected GameObject interior(UnityEngine.Object obj, Transform parent)
    {
        // Both the object and the parent are required. If either is null, nothing is instantiated.
        if (obj != null && parent != null)
        {
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
            if (go != null)
            {
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                return go;
            }
        }
        return null;
    }


    private enum initialZone {
        new1 = 0,
        new2,
        new3,
        new4,
        new5,
        new6,
        new7,
        new8
    };
    /// <summary>
    /// Starts at new1 until SelectRandomInitialData picks one of the eight zones.
    /// </summary>
    private static initialZone iz = initialZone.new1;

    /// <summary>
    /// ランダムゾーン変更
    /// </summary>
    public static void SelectRandomInitialData()
    {
        // The eight initialZone values are equally likely to be chosen.
        iz = EnumUtility.Random<initialZone>();
    }

    public static byte[] InitialData(string fname)
    {
        byte[] bytes = null;
        if (singleObj != null)
        {
            try {
                string stage = "sv1";
                string ver = iz.ToString();

                // With iz = new3 and fname "x", this becomes "InitialData/" +
                // LanguageSettings.ResourceFolder + "new3/sv1_x". The zone name is appended
                // directly after the folder value.
                string path = "InitialData/" + LanguageSettings.ResourceFolder + ver + "/" + stage + "_" + fname;
                TextAsset txt = singleObj.load(path) as TextAsset;
                // A missing asset, or one that is not a TextAsset, makes txt null. The exception
                // is swallowed, and the method returns null.
                bytes = txt.bytes;
            }
            catch (System.Exception) { }
        }
        return bytes;
    }
}
