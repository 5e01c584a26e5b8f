/*
 * Tracks which of eight fixed areas hold an ad reward pickup and stores that choice as one bitmask
 * byte. Initialize builds the area table once, and load reads the stored byte. If the byte's
 * set-bit count is zero or differs from AdManager.LeftCount, makeLotteryData draws a new byte with
 * exactly that many bits, setArea turns the bits into area keys, and save writes it back.
 * GetPosition picks and caches a navmesh point in the player's current area, GetAdsItem removes
 * that area and saves again, and CheckLeftCount redraws when the remaining count rises.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

public class ZoneAdsItem : Zone
{
    static string adsFileName = "AdsFile";

    /// <summary>
    /// Set by initialize on the live instance and cleared in OnDestroy, so GetAdsItem can destroy
    /// the pickup that is in the scene.
    /// </summary>
    static public GameObject ZoneObject;

    /// <summary>
    /// Maps each chosen area to its cached spawn position, where a null value means no position has
    /// been sampled yet; the field stays null until Initialize, and the static methods that read it
    /// return early while it is.
    /// </summary>
    static Dictionary<AreaName, Vector3?> areaLottery = null;
    /// <summary>
    /// Set-bit count of the last stored or saved byte, compared against AdManager.LeftCount to
    /// decide whether a new draw is needed.
    /// </summary>
    static int oldCount = 0;

    /// <summary>
    /// Bit i of the stored byte refers to element i of this list, so the order of entries is part
    /// of the saved format and reordering changes which areas an existing save points at.
    /// </summary>
    static List<AreaName> seletedArea;

    public static List<AreaName> AreaList
    {
        // Hands out a copy of the keys so callers can't change the table, or null before
        // Initialize.
        get { return areaLottery != null ? new List<AreaName>(areaLottery.Keys) : null; }
    }

    static List<AreaName> GetAreaList()
    {
        if (seletedArea == null)
        {
            seletedArea = new List<AreaName>();
            seletedArea = new List<AreaName>();

            seletedArea.Add(AreaName.area_hugerock);
            seletedArea.Add(AreaName.area_workshop_s);
            seletedArea.Add(AreaName.area_waterfall);
            seletedArea.Add(AreaName.area_forest3_k);
            seletedArea.Add(AreaName.area_arena3);
            seletedArea.Add(AreaName.area_forest3_m);
            seletedArea.Add(AreaName.area_ranch2);
            seletedArea.Add(AreaName.area_orchard);
        }

        return seletedArea;
    }

    public static void Initialize()
    {
        // Repeat calls do nothing, which also keeps load from adding its bit count into oldCount a
        // second time.
        if (areaLottery != null)
            return;

        areaLottery = new Dictionary<AreaName, Vector3?>();

        load();
    }

    // ロード
    static void load()
    {
        // Starts as a zero byte so a missing file counts as no bits set and forces a fresh draw
        // below.
        byte[] data =  new byte[] { 0 };

        if( GameSystem.Instance.FileManager.IsFileExists(adsFileName) )
            data = GameSystem.Instance.FileManager.ReadFile(adsFileName);

        // Counts the set bits of the first byte only; for example, 0b00100101 gives oldCount 3.
        for (int i = 0; i < 8; i++)
        {
            int flg = 1 << i;

            if ((flg & data[0]) != 0)
                oldCount++;
        }

        // A stored byte is kept only while its bit count still equals the remaining count;
        // otherwise a new draw replaces it and is saved at once.
        if (oldCount == 0 || oldCount != AdManager.LeftCount)
        {
            data = makeLotteryData(AdManager.LeftCount);
            setArea(data[0]);
            save();
        }
        else
        {
            setArea(data[0]);
        }
    }

    // セーブ
    static void save()
    {
        if (areaLottery == null)
            return;

        byte[] data = new byte[] { 0 };

        // Rebuilds the byte from the keys that remain, so an area removed by GetAdsItem clears its
        // bit; for example, keys hugerock and waterfall, at indexes 0 and 2, give 0b101.
        var list = GetAreaList();
        var keys = new List<AreaName>(areaLottery.Keys);

        foreach (var area in keys)
        {
            int i = list.IndexOf(area);
            data[0] |= (byte)(1 << i);
        }

        // oldCount follows the saved key count, so after a pickup it drops by one and
        // CheckLeftCount can notice a later rise.
        oldCount = keys.Count;

        GameSystem.Instance.FileManager.WriteFile(adsFileName, data);
    }


    /// <summary>
    /// Goes through all 256 byte values, keeps those with exactly max set bits, and returns one at
    /// random; for max 2 there are 28 candidates, while a max outside 0 to 8 leaves the list empty
    /// and yields a zero byte.
    /// </summary>
    static byte[] makeLotteryData(int max)
    {
        List<uint> allCombination = new List<uint>();

        for (int data = 0; data < 0x100; data++)
        {
            int count = 0;

            for (int i = 0; i < 8; i++)
            {
                int flg = 1 << i;

                if ((flg & data) != 0)
                    count++;
            }

            if (count == max)
                allCombination.Add((uint)data);
        }

        if (allCombination.Count > 0)
            return new byte[] { (byte)allCombination[Random.Range(0, allCombination.Count)] };
        else
            return new byte[] { 0 };
    }


    // 検索エリアリスト設定
    static void setArea(byte data)
    {
        // Clearing first leaves exactly the areas whose bits are set, and it resets every cached
        // position to null.
        areaLottery.Clear();

        var list = GetAreaList();

        for (int i = 0; i < 8; i++)
        {
            int flg = 1 << i;

            if ((flg & data) != 0)
                areaLottery.Add(list[i], null);
        }
    }

    /// <summary>
    /// ポジション取得
    /// </summary>
    /// <param name="areaNumber"></param>
    /// <returns></returns>
    static Vector3? getPosition(int areaNumber)
    {
        // Collects the vertex indexes of each navmesh triangle tagged with the given area, picks
        // one of those triangles at random, and snaps its centre onto the navmesh.
        int index;
        List<int> verticesIndices = new List<int>();

        var Triangulation = NavMesh.CalculateTriangulation();

        for (var i = 0; i < Triangulation.areas.Length; i++)
        {
            if (Triangulation.areas[i] == areaNumber)
            {
                // Triangles are stored as consecutive index triples, so triangle i starts at
                // indices[i * 3].
                index = i * 3;

                verticesIndices.Add(Triangulation.indices[index]);
                verticesIndices.Add(Triangulation.indices[index + 1]);
                verticesIndices.Add(Triangulation.indices[index + 2]);
            }
        }

        // With no triangles of this area there is nothing to draw from, so no position is returned.
        if (verticesIndices.Count == 0)
            return null;

        // Dividing by 3 turns a random vertex slot into its triangle; slot 7 gives triangle 2.
        index = Random.Range(0, verticesIndices.Count) / 3;

        var index0 = verticesIndices[index * 3];
        var index1 = verticesIndices[index * 3 + 1];
        var index2 = verticesIndices[index * 3 + 2];

        var V0 = Triangulation.vertices[index0];
        var V1 = Triangulation.vertices[index1];
        var V2 = Triangulation.vertices[index2];
        var triangleCenter = new Vector3((V0.x + V1.x + V2.x) / 3, (V0.y + V1.y + V2.y) / 3, (V0.z + V1.z + V2.z) / 3);

        var hit = new NavMeshHit();
        // The area mask has only this area's bit set, so sampling can land only on that area; no
        // point within 50 units of the centre gives null.
        int mask = 1 << areaNumber;

        if (NavMesh.SamplePosition(triangleCenter, out hit, 50, mask))
            return hit.position;

        return null;
    }

    /// <summary>
    /// 位置とるプロいこ
    /// </summary>
    /// <returns></returns>
    public static Vector3? GetPosition()
    {
        // No position is offered before Initialize or once no ad views remain.
        if (areaLottery == null || AdManager.LeftCount == 0)
            return null;

        // A negative area number means the navmesh has no area with this name, and the call goes
        // straight to null.
        var areaNumber = NavMesh.GetAreaFromName("AdsItem");

        if (areaNumber >= 0 && WorldData.PlayerData != null)
        {
            var nowArea = WorldData.PlayerData.NowArea;

            if (areaLottery.ContainsKey(nowArea))
            {
                var pos = areaLottery[nowArea];

                // A position already found for this area is reused, so the pickup stays put across
                // repeated calls.
                if (pos != null)
                    return pos;

                pos = getPosition(areaNumber);

                if (pos != null)
                {
                    // Swaps the null entry for the sampled point; a failed sample leaves the entry
                    // null, so the next call tries again.
                    areaLottery.Remove(nowArea);
                    areaLottery.Add(nowArea, pos);
                }

                return pos;
            }
        }

        return null;
    }

    /// <summary>
    /// アイテム取得したよ
    /// </summary>
    public static void GetAdsItem()
    {
        if (areaLottery == null)
            return;

        if (WorldData.PlayerData != null)
        {
            var nowArea = WorldData.PlayerData.NowArea;

            // Removing the current area and saving clears its bit in the file, so the pickup does
            // not return after a reload.
            areaLottery.Remove(nowArea);
            save();

            if (ZoneObject != null)
                GameObject.Destroy(ZoneObject);
        }
    }

    public static void CheckLeftCount()
    {
        if (!AdManager.IsCommunication)
        {
            var count = AdManager.LeftCount;

            // Only a rise causes a redraw: for example, oldCount 2 and LeftCount 3 draws a fresh
            // three-area byte and drops all cached positions, while a fall leaves the current
            // areas as they are.
            if (count != 0 && oldCount < count) // 残り回数増えてやがった
            {
                byte[] data = new byte[] { 0 };
                data = makeLotteryData(AdManager.LeftCount);
                setArea(data[0]);
                save();
            }
        }
    }


    void OnDestroy()
    {
        ZoneObject = null;
    }

    protected override void initialize()
    {
        base.initialize();

        ZoneObject = gameObject;

        // The item texture comes from the PictureName of master item record 3203.
        var itemrecord = Master.GetItemRecord((uint)3203);
        var item = ResourceLoad.Item(MasterItem.ItemSize.S, gameObject.transform);

        if (item != null)
        {
            // The particle is parented with a zero local position, so it sits on the zone and
            // moves with it.
            var particle = ResourceLoad.Particle("boost_time");
            particle.gameObject.transform.position = gameObject.transform.position;
            particle.gameObject.transform.parent = gameObject.transform;
            particle.gameObject.transform.localPosition = Vector3.zero;

            var renderer = item.GetComponentInChildren<MeshRenderer>();

            if (renderer != null)
            {
                GameSystem.Instance.AssetBundleManager.LoadAssetBundle(
                itemrecord.PictureName,
                AssetBundleManager.FileType.ItemTexture,
                delegate (Object asset)
                {
                    // The bundle finishes loading later, so the callback first checks that the
                    // zone, renderer and material still exist.
                    if (this != null && renderer != null && renderer.material != null && asset != null)
                    {
                        var texture = asset as Texture;

                        renderer.material.mainTexture = texture;
                    }
                }

                );
            }
        }
    }
}
