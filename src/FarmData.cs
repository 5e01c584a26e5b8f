/*
 * Keeps every farm plot in the game world. It builds the farm list from the FarmData json
 * resource, tracks which family owns each farm, and answers ownership and soil lookups for the
 * garden code. FarmInfo holds one farm's area, owner and a map from garden type to its soils.
 * FarmData owns the list of farms, hands out free ones, merges farms on marriage and empties farms
 * whose family is gone. Saves use matching SaveToStream and LoadFromStream field orders, and
 * LoadFarm then reconciles loaded farms with the current json. UpdateAutoSeed plants tropical and
 * atrium soils from weighted AutoFarm entries.
 */
using System.Collections.Generic;
[System.Serializable]
public class FarmData
{
    [System.NonSerialized]
    static List<AreaName> homeGardenList = null;
    [System.NonSerialized]
    static GardenType[] normalGroups = new GardenType[] { GardenType.HouseWheat, GardenType.HouseVegetable, GardenType.Wheat, GardenType.Vegetable };
    [System.NonSerialized]
    public bool IsChanged = true;
    /// <summary>
    /// Every farm. After construction the farms are in area-then-id order; LoadFarm appends newly
    /// defined farms at the end.
    /// </summary>
    List<FarmInfo> allFarms;
    /// <summary>
    /// One farm: its json row id, the owning family id (0 when unowned), its area stored as a
    /// ushort, the single flag, and its soils grouped by garden type. Which constructor built it
    /// decides which garden types it has, and those types in turn drive IsFree, OwnerID and
    /// TestOwner.
    /// </summary>
    [System.Serializable]
    public class FarmInfo
    {
        uint farmId;
        /// <summary>
        /// This is the stored owner only. OwnerID can report a different family for farms with
        /// house soils, and SaveToStream writes this raw value.
        /// </summary>
        uint farmOwner;
        ushort farmArea;
        bool single;
        /// <summary>
        /// Maps each garden type to its soils. A type may be absent, and List then returns null.
        /// </summary>
        Dictionary<GardenType, List<GardenData>> farmBlocks;
        /// <summary>
        /// Normal farm. Vegetable soils go in block `block` and wheat soils in `block + 1`, each
        /// numbered from 1. The FarmData constructor passes an odd pos per row, so the first row of
        /// an area gets blocks 1 and 2, the next 3 and 4.
        /// </summary>
        public FarmInfo(uint farmId, string area, int block, int wheatC, int vegetableC, bool single)
        {
            this.farmId = farmId;
            this.farmOwner = 0;
            this.farmArea = (ushort)EnumUtility.Parse<AreaName>(area);
            this.single = single;
            farmBlocks = new Dictionary<GardenType, List<GardenData>>();
            farmBlocks[GardenType.Vegetable] = createList(block, vegetableC, GardenType.Vegetable);
            farmBlocks[GardenType.Wheat] = createList(block + 1, wheatC, GardenType.Wheat);
        }
        /// <summary>
        /// Tropical farm, always in block 1. The offsets 4 and 8 number bee soils from 1, fruit
        /// from 5 and flower from 9; with fruitCoutn 3 the fruit soils are 5, 6 and 7.
        /// </summary>
        public FarmInfo(uint farmId, string area, int beeCount, int fruitCoutn, int flowerCount)
        {
            this.farmId = farmId;
            this.farmOwner = 0;
            this.farmArea = (ushort)EnumUtility.Parse<AreaName>(area);
            this.single = false;
            farmBlocks = new Dictionary<GardenType, List<GardenData>>();
            farmBlocks[GardenType.TropicalBee] = createList(1, beeCount, GardenType.TropicalBee);
            farmBlocks[GardenType.TropicalFruit] = createList(1, fruitCoutn, GardenType.TropicalFruit, 4);
            farmBlocks[GardenType.TropicalFlower] = createList(1, flowerCount, GardenType.TropicalFlower, 8);
        }
        /// <summary>
        /// Garden farm. Garden soils sit in block 1, and house vegetable and house wheat soils sit
        /// in blocks 2 and 3. A house type with a count of 0 or no column is left out of
        /// farmBlocks, so List returns null for it.
        /// </summary>
        public FarmInfo(uint farmId, string area, int flowerCount, Dictionary<string, object> iniDat)
        {
            this.farmId = farmId;
            this.farmOwner = 0;
            this.farmArea = (ushort)EnumUtility.Parse<AreaName>(area);
            this.single = false;
            farmBlocks = new Dictionary<GardenType, List<GardenData>>();
            farmBlocks[GardenType.Garden] = createList(1, flowerCount, GardenType.Garden);
            // The json values are strings and are parsed here. A non-numeric value throws, and the
            // FarmData constructor catches that and skips the row.
            int vegCount = !iniDat.ContainsKey(FarmData.keyVegetable) ? 0 : int.Parse((string)iniDat[FarmData.keyVegetable]);
            if (vegCount != 0)
                farmBlocks[GardenType.HouseVegetable] = createList(2, vegCount, GardenType.HouseVegetable);
            int whtCount = !iniDat.ContainsKey(FarmData.keyWheat) ? 0 : int.Parse((string)iniDat[FarmData.keyWheat]);
            if (whtCount != 0)
                farmBlocks[GardenType.HouseWheat] = createList(3, whtCount, GardenType.HouseWheat);
        }
        /// <summary>
        /// Atrium farm in block 1. AtriumFlower1 soils are numbered from 1, and AtriumFlower2 soils
        /// from 7 through the offset 6.
        /// </summary>
        public FarmInfo(uint farmId, string area, int ar1Count, int ar2Coutn)
        {
            this.farmId = farmId;
            this.farmOwner = 0;
            this.farmArea = (ushort)EnumUtility.Parse<AreaName>(area);
            this.single = false;
            farmBlocks = new Dictionary<GardenType, List<GardenData>>();
            farmBlocks[GardenType.AtriumFlower1] = createList(1, ar1Count, GardenType.AtriumFlower1);
            farmBlocks[GardenType.AtriumFlower2] = createList(1, ar2Coutn, GardenType.AtriumFlower2, 6);
        }
        public uint Id
        {
            get { return farmId; }
        }
        /// <summary>
        /// Returns the stored owner, except for an unowned farm with house soils in an enabled
        /// area. For that farm, the first non-PvP-enemy human whose GetFlowerArea equals this
        /// farm's area supplies the family id; dictionary iteration order decides which human that
        /// is when several match. Returns 0 when nothing matches.
        /// </summary>
        public uint OwnerID
        {
            get
            {
                if (farmOwner == 0)
                {
                    if (farmBlocks != null && Area.IsEnable())
                    {
                        if (farmBlocks.ContainsKey(GardenType.HouseVegetable) || farmBlocks.ContainsKey(GardenType.HouseWheat))
                        {
                            foreach (var human in WorldData.Companys.DictHumans.Values)
                            {
                                if (human.IsEnemyPvP == false)
                                {
                                    if (Area.IsEqual(FarmData.GetFlowerArea(human)))
                                        return human.FamilyId;
                                }
                            }
                        }
                    }
                }
                return farmOwner; 
            }
        }
        /// <summary>
        /// True only for an unowned farm with vegetable or wheat soils. So only normal farms can be
        /// handed out by HaveOwn or MarriagedOwn.
        /// </summary>
        public bool IsFree
        {
            get
            {
                if (farmOwner == 0)
                {
                    if (farmBlocks != null)
                    {
                        if (farmBlocks.ContainsKey(GardenType.Vegetable) || farmBlocks.ContainsKey(GardenType.Wheat))
                            return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True when this farm's area is enabled and the man's flower area is both enabled and
        /// equal to it.
        /// </summary>
        private bool isMyGarden(HumanData man)
        {
            if (Area.IsEnable())
            {
                AreaName home = FarmData.GetFlowerArea(man);
                if (home.IsEnable() && Area.IsEqual(home))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// With gType None or a null map, only the stored owner is compared with the man's family
        /// id. Otherwise the farm needs a non-empty list of that type, and the rule depends on the
        /// type. House soils follow the man's flower area, tropical soils need the royal costume
        /// and atrium soils the temple costume. Wheat, Vegetable and other types fall through to
        /// the stored owner.
        /// </summary>
        public bool TestOwner(HumanData man, GardenType gType = GardenType.None)
        {
            if (gType != GardenType.None && farmBlocks != null)
            {
                if (farmBlocks.ContainsKey(gType) == false)
                    return false;
                if (farmBlocks[gType].Count == 0)
                    return false;
                switch (gType)
                {
                    case GardenType.Garden:
                        // A premium player may tend the Garden of a public space or a special home
                        // area, but only while standing in that area. Any other case, including a
                        // non-player, falls back to the man's own flower area.
                        if (man != null && man.IsPlayer && PremiumData.IsPremium)
                        {
                            if (Area.IsEnable())
                            {
                                //test same now-Area & Home-Farm
                                if (AreaData.GetAreaType(Area) == AreaData.AreaType.PublicSpace || FarmData.testSpecialFlowerArea(Area))
                                {
                                    if (man.NowArea.IsEqual(Area))
                                        return true;
                                    return false;
                                }
                            }
                        }
                        return isMyGarden(man);
                    case GardenType.HouseWheat:
                    case GardenType.HouseVegetable:
                        return isMyGarden(man);
                    case GardenType.TropicalBee:
                    case GardenType.TropicalFruit:
                    case GardenType.TropicalFlower:
                        if (man.IsRoyalCostume)
                            return true;
                        return false;
                    case GardenType.AtriumFlower1:
                    case GardenType.AtriumFlower2:
                        if (man.IsTempleCostume)
                            return true;
                        return false;
                }
            }
            // Reads farmOwner directly, not OwnerID, so a farm owned only through OwnerID's
            // derived rule fails here.
            return (farmOwner == man.FamilyId) ? true : false;
        }
        /// <summary>
        /// Uses OwnerID, so a house-soil farm can match a family that never had SetOwner called for
        /// it.
        /// </summary>
        public bool TestUserFarm(uint familyId)
        {
            return OwnerID == familyId ? true : false;
        }
        public void SetOwner(uint who)
        {
            farmOwner = who;
        }
        public AreaName Area
        {
            get { return (AreaName)farmArea; }
        }
        public bool IsSingle
        {
            get { return single; }
        }

        /// <summary>
        /// Builds count soils in one block, numbered top + 1 through top + count. A count of 0 or
        /// less gives an empty list.
        /// </summary>
        List<GardenData> createList(int block, int count, GardenType gType, int top = 0)
        {
            List<GardenData> gList = new List<GardenData>();
            for (int i = 1; i <= count; i++)
            {
                GardenData gd = new GardenData(block, i + top, gType);
                gList.Add(gd);
            }
            return gList;
        }
        /// <summary>
        /// Returns the farm's own list rather than a copy, so callers that add to or reset its
        /// soils change the farm. Returns null when the farm lacks the type.
        /// </summary>
        public List<GardenData> List(GardenType gType)
        {
            if (farmBlocks.ContainsKey(gType))
                return farmBlocks[gType];
            return null;
        }

        /// <summary>
        /// Reconciles one saved soil list with the freshly built definition, keeping saved soils
        /// where it can. Equal counts change nothing, and a longer definition has its extra tail
        /// appended. A shorter definition, or a type not yet present, replaces the list with a copy
        /// of the definition, and a null list removes the type. Returns false only after appending
        /// or removing; every other path, including replacement, returns true.
        /// </summary>
        public bool UpdateBlock(GardenType gType, List<GardenData> list)
        {
            if (gType != GardenType.None && farmBlocks != null)
            {
                if (list != null)
                {
                    if (farmBlocks.ContainsKey(gType))
                    {
                        if (farmBlocks[gType].Count == list.Count)
                        {
                            return true;
                        }
                        else if (farmBlocks[gType].Count < list.Count)
                        { //新規追加された分を補完する
                            // For example, 4 saved soils and 6 defined ones append definition
                            // entries 4 and 5, and the first four saved soils are left as they
                            // were.
                            for (int i = farmBlocks[gType].Count; i < list.Count; i++)
                            {
                                farmBlocks[gType].Add(list[i]);
                            }
                            return false;
                        }
                    }
                    farmBlocks[gType] = new List<GardenData>(list);
                }
                else
                {
                    if (farmBlocks.ContainsKey(gType))
                    {
                        farmBlocks.Remove(gType);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes id, stored owner, area and single flag, then the number of garden types. For each
        /// type it writes the type and its soil count, followed by each soil. The protected
        /// constructor reads the same sequence, and type values and counts each take one byte.
        /// </summary>
        public void SaveToStream()
        {
            SaveManager.Write(farmId);
            SaveManager.Write(farmOwner);
            SaveManager.Write(farmArea);
            SaveManager.Write(single);
            if (farmBlocks != null && farmBlocks.Count > 0)
            {
                SaveManager.Write((byte)farmBlocks.Count);
                foreach (var p in farmBlocks)
                {
                    SaveManager.Write((byte)p.Key);
                    SaveManager.Write((byte)p.Value.Count);
                    for (int i = 0; i < p.Value.Count; i++)
                    {
                        p.Value[i].SaveToStream();
                    }
                }
            }
            else
            {
                // An absent or empty map is written as a type count of 0, which the reader turns
                // back into an empty map.
                SaveManager.Write((byte)0);
            }
        }
        /// <summary>
        /// This reads fields in exactly the order used by SaveToStream. Any change to either method
        /// must be made to both.
        /// </summary>
        protected FarmInfo()
        {
            farmId = SaveManager.ReadUInt();
            farmOwner = SaveManager.ReadUInt();
            farmArea = SaveManager.ReadUShort();
            single = SaveManager.ReadBool();
            farmBlocks = new Dictionary<GardenType, List<GardenData>>();
            // The map is created before this count is read, so a loaded farm never has a null
            // farmBlocks, even with a count of 0.
            int gtLen = SaveManager.ReadByte(false);
            if (gtLen > 0)
            {
                for (int i = 0; i < gtLen; i++)
                {
                    GardenType gType = (GardenType)SaveManager.ReadByte(false);
                    List<GardenData> list = new List<GardenData>();
                    int dataLen = SaveManager.ReadByte(false);
                    if (dataLen > 0)
                    {
                        for (int j = 0; j < dataLen; j++)
                        {
                            list.Add(GardenData.LoadFromStream());
                        }
                    }
                    farmBlocks[gType] = list;
                }
            }
        }
        public static FarmInfo LoadFromStream()
        {
            return new FarmInfo();
        }
    }
    /// <summary>
    /// AutoFarm entries, cached after pickupAutoFarm first loads them successfully.
    /// </summary>
    [System.NonSerialized]
    List<AutoFarmInfo> allAutoList;
    /// <summary>
    /// The order in which appendListGD concatenates a farm's soil lists; built on first use.
    /// </summary>
    [System.NonSerialized]
    List<GardenType> listFarmTypes;
    /// <summary>
    /// The garden types that UpdateAutoSeed plants automatically; built on first use.
    /// </summary>
    [System.NonSerialized]
    List<GardenType> listAutoTypes;

    /// <summary>
    /// Column names shared by two constructors. Normal farms read their wheat and vegetable counts
    /// from them, and garden farms read their house wheat and house vegetable counts.
    /// </summary>
    protected static string keyVegetable
    {
        get { return "Vegetable"; }
    }
    protected static string keyWheat
    {
        get { return "Wheat"; }
    }
    /// <summary>
    /// Builds every farm from the FarmData json resource. Each row's key becomes its farm_id, rows
    /// are sorted by area and then id, and each row picks a FarmInfo constructor by its columns. A
    /// missing resource leaves allFarms empty.
    /// </summary>
    public FarmData()
    {
        IsChanged = true;
        allFarms = new List<FarmInfo>();
        Dictionary<string, object> dicJson = ResourceLoad.Json("FarmData");
        if (dicJson != null)
        {
            //序列整理
            int pos = 1;
            // area1 holds the previous row's area, so a change of area can restart block numbering
            // at 1.
            string area1 = null, area2;
            string keyArea = "area", keySingle = "single", keyFarmId = "farm_id";
            List<Dictionary<string, object>> listDicJson = new List<Dictionary<string, object>>();
            foreach (KeyValuePair<string, object> json in dicJson)
            {
                var dicOne = new Dictionary<string, object>((Dictionary<string, object>)json.Value);
                // The row is copied before farm_id is added, so the resource's own dictionaries
                // are not modified.
                dicOne[keyFarmId] = json.Key;	//RowIDを登録しておく
                listDicJson.Add(dicOne);
            }

            //FarmIdの小さい順にソートしておく
            listDicJson.Sort((x, y) => {
                // Orders by area name first and farm id second. The string comparison is
                // multiplied by 10000 so that it outweighs the id difference; for example, ids 3
                // and 7 in the same area give -4. This ordering holds while id differences stay
                // below that scale.
                int cmp = 0;
                if (x.ContainsKey(keyArea) && y.ContainsKey(keyArea))
                {
                    string h = (string)x[keyArea];
                    string o = (string)y[keyArea];
                    cmp = string.Compare(h, o) * 10000;
                }
                if (x.ContainsKey(keyFarmId) && y.ContainsKey(keyFarmId))
                {
                    int h = int.Parse((string)x[keyFarmId]);
                    int o = int.Parse((string)y[keyFarmId]);
                    //FarmIdは小さい順
                    cmp += (h - o);
                }
                return cmp;
            });

            foreach (var json in listDicJson)
            {
                try
                {
                    uint id = uint.Parse((string)json[keyFarmId]);
                    area2 = (string)json[keyArea];
                    // A new area restarts pos at 1. The first row has a null area1 and keeps the
                    // initial 1.
                    if (!string.IsNullOrEmpty(area1) && area1 != area2)
                        pos = 1;
                    area1 = area2;
                    // A Garden column makes a garden farm, TropicalBee a tropical farm and
                    // AtriumFlower1 an atrium farm. Any other row becomes a normal farm and needs
                    // both Wheat and Vegetable columns.
                    if (json.ContainsKey(GardenType.Garden.ToString()))
                    {
                        FarmInfo finfo = new FarmInfo(id, area2, int.Parse((string)json[GardenType.Garden.ToString()]), json);
                        allFarms.Add(finfo);
                    }
                    else if (json.ContainsKey(GardenType.TropicalBee.ToString()))
                    {
                        FarmInfo finfo = new FarmInfo(id, area2, int.Parse((string)json[GardenType.TropicalBee.ToString()]), int.Parse((string)json[GardenType.TropicalFruit.ToString()]), int.Parse((string)json[GardenType.TropicalFlower.ToString()]));
                        allFarms.Add(finfo);
                    }
                    else if (json.ContainsKey(GardenType.AtriumFlower1.ToString()))
                    {
                        FarmInfo finfo = new FarmInfo(id, area2, int.Parse((string)json[GardenType.AtriumFlower1.ToString()]), int.Parse((string)json[GardenType.AtriumFlower2.ToString()]));
                        allFarms.Add(finfo);
                    }
                    else
                    {
                        // Only normal farms use pos. single defaults to false when its column is
                        // absent.
                        FarmInfo finfo = new FarmInfo(id, area2, pos, int.Parse((string)json[keyWheat]), int.Parse((string)json[keyVegetable]),
                            json.ContainsKey(keySingle) ? bool.Parse((string)json[keySingle]) : false);
                        allFarms.Add(finfo);
                    }
                }
                catch
                {
                    // A row with a missing or unparsable column is skipped, and no farm is added
                    // for it.
                    area2 = area1;
                }
                // pos advances by 2 for every row, skipped or not. Two consecutive normal rows in
                // one area get blocks 1-2 and 3-4, but a garden row between them shifts the second
                // to 5-6.
                pos += 2;
            }
        }
    }
    /// <summary>
    /// Builds the static list on first call, then tests map against it with IsEqual.
    /// </summary>
    static bool testSpecialFlowerArea(AreaName map) {
        if (FarmData.homeGardenList == null){
            List<AreaName> list = new List<AreaName>();
            list.Add (AreaName.area_magiccaptain);
            list.Add (AreaName.area_priesthome);
            list.Add (AreaName.area_mikohome);
            list.Add (AreaName.area_knightcaptain);
            list.Add (AreaName.area_kinghome);
            FarmData.homeGardenList = list;
        }
        if (FarmData.homeGardenList != null && FarmData.homeGardenList.FindIndex (h => h.IsEqual (map)) >= 0)
            return true;
        return false;
    }

    //家の花壇のある村(PublicSpaceが取れなかったらunknown返す)
    public static AreaName GetFlowerArea(HumanData man)
    {
        //家が基準
        if (testSpecialFlowerArea(man.HomeArea))
            return man.HomeArea;
        //フォールドやユディルは、家の隣接を確認
        AreaName[] adjoins = LinkAreaData.GetAdjoin(man.HomeArea);
        // Special homes are their own flower area. Otherwise the adjoining areas are checked in
        // order, and the first public space wins. Meeting an entrance first ends the search: a
        // public space next to that entrance is returned, else unknown, without looking at the
        // remaining neighbours. No neighbours gives unknown.
        if (adjoins != null && adjoins.Length > 0)
        {
            //2つとも同じになる
            foreach (AreaName adj in adjoins)
            {
                AreaData.AreaType type = AreaData.GetAreaType(adj);
                if (type == AreaData.AreaType.PublicSpace)
                {
                    return adj;
                }
                if (type == AreaData.AreaType.Entrance)
                { //入口経由、出口なり商店街経由で目的地へ到着
                    adjoins = LinkAreaData.GetAdjoin(adj);
                    if (adjoins != null && adjoins.Length > 0)
                    {
                        foreach (AreaName r in adjoins)
                        {
                            if (AreaData.GetAreaType(r) == AreaData.AreaType.PublicSpace)
                                return r;
                        }
                    }
                    return AreaName.unknown;
                }
            }
        }
        return AreaName.unknown;
    }
    public List<FarmInfo> AllFarms
    {
        get { return allFarms; }
    }

    /// <summary>
    /// Appends fi's soils type by type in the fixed listFarmTypes order, skipping types the farm
    /// lacks.
    /// </summary>
    void appendListGD(List<GardenData> listGD, FarmInfo fi)
    {
        if (listFarmTypes == null)
        {
            listFarmTypes = new List<GardenType>();
            listFarmTypes.Add(GardenType.Wheat);
            listFarmTypes.Add(GardenType.Vegetable);
            listFarmTypes.Add(GardenType.TropicalBee);
            listFarmTypes.Add(GardenType.TropicalFruit);
            listFarmTypes.Add(GardenType.TropicalFlower);
            listFarmTypes.Add(GardenType.AtriumFlower1);
            listFarmTypes.Add(GardenType.AtriumFlower2);
            listFarmTypes.Add(GardenType.Garden);
            listFarmTypes.Add(GardenType.HouseWheat);
            listFarmTypes.Add(GardenType.HouseVegetable);
        }
        if (listFarmTypes != null)
        {
            foreach (GardenType f in listFarmTypes)
            {
                List<GardenData> gd = fi.List(f);
                if (gd != null)
                {
                    foreach (GardenData d in gd)
                        listGD.Add(d);
                }
            }
        }
    }
    /// <summary>
    /// Collects every soil of every farm in area, farm by farm in allFarms order. An area without
    /// farms gives an empty list, not null.
    /// </summary>
    public List<GardenData> Find(AreaName area)
    {
        List<GardenData> gdList = new List<GardenData>();
        List<FarmInfo> findList = allFarms.FindAll(a => a.Area.IsEqual(area));
        foreach (FarmInfo fi in findList)
            appendListGD(gdList, fi);
        return gdList;
    }
    //area,block,soilが自分のものかどうか返す
    //全部一致しないと失敗
    public bool IsMine(AreaName area, HumanData man, GardenType gType, int block, int soil)
    {
        // Only the first farm that passes TestOwner for gType and lies in area is checked. One of
        // its soils must then match both the block and the soil number.
        FarmInfo finfo = allFarms.Find(f => f.TestOwner(man,gType) && f.Area.IsEqual(area));
        if (finfo != null)
        {
            List<GardenData> gList = finfo.List(gType);
            if (gList != null)
            {
                foreach (GardenData g in gList)
                {
                    if (g.BlockNo == block && g.SoilNo == soil)
                        return true;
                }
            }
        }
        return false;
    }
	//area and gardenType and soilが自分のものかどうか返す
	//等しいものがあれば、全部一致しなくても成功
	public bool IsMine(AreaName area,HumanData man,GardenType gType,int soil)
	{
		// Unlike the other overload, this takes the first farm passing TestOwner regardless of
		// area and then requires it to be in area. Only the soil number is compared, so a match in
		// any block succeeds.
		FarmInfo finfo = allFarms.Find(f => f.TestOwner(man, gType) );
		if( finfo != null && finfo.Area.IsEqual(area) ){
			List<GardenData> gList = finfo.List(gType);
			if (gList != null) {
				foreach( GardenData g in gList ){
					if( g.SoilNo == soil )
						return true;
				}
			}
		}
		return false;
	}
    //gType == None: 村を返す。他は所有農場のAreaが返る
    public AreaName Find(HumanData man, GardenType gType)
    {
        // With None, this finds the farm whose stored owner is the man's family; with a type, the
        // first farm TestOwner accepts. HaveOwn treats an unknown result as owning nothing yet.
        FarmInfo finfo = allFarms.Find(f => f.TestOwner(man, gType));
        if (finfo != null)
            return finfo.Area;
        return AreaName.unknown;
    }

    /// <summary>
    /// Returns the man's soils of gType on the first farm TestOwner accepts, filtered by stage;
    /// gType None gathers every type on that farm. Returns null when no farm matches, when the farm
    /// lacks the type, or when an active man is away from his house soils.
    /// </summary>
    public List<GardenData> Find(HumanData man,GardenType gType, GardenStage gStage){
        FarmInfo finfo = allFarms.Find(f => f.TestOwner(man, gType));
        if (finfo != null) {
            if (man.IsActive) {
                if (gType == GardenType.HouseVegetable || gType == GardenType.HouseWheat) {
                    AreaName area = finfo.Area;
                    if( !area.Equals(man.NowArea) )
                        return null;
                }
            }
            List<GardenData> gdata = (gType == GardenType.None)? new List<GardenData>():finfo.List( gType );
			if (gType == GardenType.None) {
				appendListGD (gdata, finfo);
			}
            if( gdata != null ){
                // None gives empty soils, Harvest also includes withered ones, and Growing_1 gives
                // every stage from Seed to Growing_2 by enum order. Any other stage returns the
                // list unfiltered, which for a typed request is the farm's own list.
                switch( gStage ){
                case GardenStage.None:
                    return gdata.FindAll (g => g.Stage == GardenStage.None );
                case GardenStage.Harvest:
                    return gdata.FindAll (h => ((h.Stage == GardenStage.Harvest) || (h.Stage == GardenStage.Withered)));
                case GardenStage.Growing_1:
                    return gdata.FindAll (g => ((g.Stage >= GardenStage.Seed) && (g.Stage <= GardenStage.Growing_2)));
                }
                return gdata;
            }
        }
        return null;
    }
    /// <summary>
    /// Gives the man's family a free farm only if it owns none yet. With single, a free single farm
    /// is tried first and then any free farm. Returns false when a farm is already owned or none is
    /// free.
    /// </summary>
    public bool HaveOwn(HumanData man, bool single = false)
    {
        if (Find(man,GardenType.None).IsUnknown())
        { //まだ持ってなければチャンス
            FarmInfo finfo = null;
            if (single)
            {
                finfo = allFarms.Find(f => f.IsFree && f.IsSingle);
            }
            if (finfo == null )
            {
                finfo = allFarms.Find(f => f.IsFree);
            }
            if (finfo != null)
            {
                // The claimed farm's old soils are not reset here, unlike in MarriagedOwn.
                finfo.SetOwner(man.FamilyId);
                GardenData.ChangeOwner();
                IsChanged = true;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Resets every soil of the four normal types and keeps the other types as they are. A null
    /// farm is ignored.
    /// </summary>
    void cleanupNormalFarm(FarmInfo farm)
    {
        if (farm == null)
            return;
        foreach (GardenType n in normalGroups)
        {
            List<GardenData> gList = farm.List(n);
            if (gList != null)
            {
                foreach (GardenData gd in gList)
                {
                    gd.Reset();
                }
            }
        }
    }
    /// <summary>
    /// Moves a married couple onto one free farm owned by the first spouse's family, with the
    /// player put first if either spouse is one. A spouse's parents' family farm is merged in when
    /// no living non-enemy member remains. A spouse with no separate parents' home has their own
    /// family farm merged when at most one living member remains. Does nothing when no farm is
    /// free.
    /// </summary>
    public void MarriagedOwn(HumanData man1, HumanData man2)
    {
    	if (man2.IsPlayer) { //プレイヤーを先に
    		HumanData tmp = man1;
    		man1 = man2;
    		man2 = tmp;
    	}
        // The target is reset before any merge so that copied crops land on empty soils.
        FarmInfo findFarm = allFarms.Find(f => f.IsFree);
        if (findFarm != null)
        {
            IsChanged = true;
            //農地の中身をリセットしておく
            cleanupNormalFarm(findFarm);
            // A ParentsHomeId of 0, or one equal to the spouse's own family, is treated as no
            // separate parents' home, and the else branch checks the spouse's own family instead.
            uint oldFamily = man1.ParentsHomeId;
            if( oldFamily != 0 &&  oldFamily != man1.FamilyId ){
            	bool okay = false;
            	// okay becomes true if any living non-enemy human still belongs to the old family;
            	// its farm then stays with that family.
            	foreach( var w in WorldData.Companys.DictHumans.Values ){
            		if( w.IsLiving && !w.IsEnemyPvP){
            			if( w.FamilyId == oldFamily ){
            				okay = true;
            				break;
            			}
            		}
            	}
            	if( !okay )
            		copyOwn(allFarms.Find(f => f.TestUserFarm(oldFamily)), findFarm);
        	} else {
	            List<HumanData> fList = new List<HumanData>();
	            foreach (var s in WorldData.Companys.DictHumans.Values)
	            {
	                if (s.IsLiving && !s.IsEnemyPvP && s.FamilyId == man1.FamilyId)
	                    fList.Add(s);
	            }
	            // A count of 1 or less means at most the spouse remains in the family, so the
	            // family farm is emptied into the new one.
	            if (fList == null || fList.Count <= 1)
	            {
	                copyOwn(allFarms.Find(f => f.TestUserFarm(man1.FamilyId)), findFarm);
	            }
        	}
            oldFamily = man2.ParentsHomeId;
            if (oldFamily != 0 && oldFamily != man2.FamilyId) {
                bool okay = false;
                foreach( var w in WorldData.Companys.DictHumans.Values ){
                    if( w.IsLiving && !w.IsEnemyPvP){
                        if( w.FamilyId == oldFamily ){
                            okay = true;
                            break;
                        }
                    }
                }
                if (!okay)
                    copyOwn(allFarms.Find(f => f.TestUserFarm(oldFamily)), findFarm);
            }
            else
            {
                List<HumanData> fList = new List<HumanData>();
                foreach (var s in WorldData.Companys.DictHumans.Values)
                {
                    if (s.IsLiving && !s.IsEnemyPvP && s.FamilyId == man2.FamilyId)
                        fList.Add(s);
                }
                if (fList == null || fList.Count <= 1)
                {
                    copyOwn(allFarms.Find(f => f.TestUserFarm(man2.FamilyId)), findFarm);
                }
            }
            // Ownership passes to man1's family only after both merges. FarmCleaner then clears
            // any farm whose family has no living member.
            findFarm.SetOwner(man1.FamilyId);
            GardenData.ChangeOwner();
            FarmCleaner();
        }
    }
    /// <summary>
    /// Drops the source farm's owner, then moves each planted normal-type soil into the first empty
    /// soil of the same type on the target. A null source does nothing, and the result is always
    /// true.
    /// </summary>
    bool copyOwn(FarmInfo from, FarmInfo to)
    {
        if (from != null)
        {
            from.SetOwner(0); //クラの持ち主をなくす
            //同期して複製
            foreach (GardenType n in normalGroups)
            {
                copyFarmOne(from, to, n);
            }
        }
        return true;
    }
    void copyFarmOne(FarmInfo from, FarmInfo to, GardenType gType)
    {
        List<GardenData> gList = from.List(gType);
        List<GardenData> gd = gList;
        if (gd != null && gd.Count > 0)
        {
            foreach (var g in gd)
            {
                if (g.Stage != GardenStage.None)
                {
                    // Stops at the first soil with no empty slot left, so later planted soils of
                    // that type are not moved.
                    if (!copySoil(to, gType, g))
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Fills the first soil of gType on farm whose stage is None by calling MoveGarden. Returns
    /// false when the farm is null, lacks the type, or has no empty soil.
    /// </summary>
    bool copySoil(FarmInfo farm, GardenType gType, GardenData copy)
    {
        if (farm != null)
        {
            List<GardenData> gList = farm.List(gType);
            if (gList != null)
            {
                GardenData soil = gList.Find(g => g.Stage == GardenStage.None);
                if (soil != null)
                {
                    soil.MoveGarden(copy);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the AutoFarm entries enabled today for gType. After a successful load the resource
    /// is not read again. If it is missing, the cache stays null, the resource is tried again on
    /// the next call, and null is returned.
    /// </summary>
    List<AutoFarmInfo> pickupAutoFarm(GardenType gType)
    {
        if (allAutoList == null)
        {
            var json = ResourceLoad.Json("AutoFarm");
            if (json != null)
            {
                allAutoList = new List<AutoFarmInfo>();
                foreach (var x in json.Values)
                {
                    allAutoList.Add(new AutoFarmInfo((Dictionary<string, object>)x));
                }
            }
        }
        if (allAutoList != null)
        {
            return allAutoList.FindAll(a => a.IsEnable(gType));
        }
        return null;
    }
    /// <summary>
    /// For each automatic type, collects every empty soil of that type across all farms and plants
    /// one seed in each. The seed is chosen by weight from today's enabled AutoFarm entries, and
    /// its id comes from the item record's EffectValue. FarmCleaner runs at the end whether or not
    /// anything was planted.
    /// </summary>
    public void UpdateAutoSeed()
    {
        if (listAutoTypes == null)
            listAutoTypes = new List<GardenType>() { GardenType.TropicalBee, GardenType.TropicalFruit, GardenType.TropicalFlower, GardenType.AtriumFlower1, GardenType.AtriumFlower2 };
        if (listAutoTypes != null)
        {
            foreach (GardenType gType in listAutoTypes)
            {
                var farms = pickupAutoFarm(gType);
                if (farms != null && farms.Count > 0)
                {
                    List<GardenData> gl = new List<GardenData>();
                    foreach (var a in allFarms)
                    {
                        var l = a.List(gType);
                        if (l != null && l.Count > 0)
                        {
                            foreach (var s in l)
                            {
                                if (s.Stage == GardenStage.None)
                                    gl.Add(s);
                            }
                        }
                    }
                    if (gl.Count > 0)
                    {
                        // The weights are the entries' Rate values. With a single entry, that
                        // entry is chosen and no random number is drawn.
                        int total_weight = 0;
                        foreach (var f in farms)
                        {
                            total_weight += f.Rate;
                        }
                        foreach (var h in gl)
                        {
                            int sel = 0;
                            if (farms.Count > 1)
                            {
                                int rnd = UnityUtility.RangeRandom(0, total_weight);
                                int pos = 0;
                                sel = 0;
                                foreach (var a in farms)
                                {
                                    pos += a.Rate;
                                    // Cumulative walk: rates 3 and 7 give a total of 10. A roll of
                                    // 2 stops at the first entry because 2 <= 3, while a roll of 5
                                    // passes it and stops at the second because 5 <= 10. A roll
                                    // above every sum leaves sel equal to the count, and that soil
                                    // is skipped.
                                    if (rnd <= pos)
                                    {
                                        break;
                                    }
                                    sel++;
                                }
                            }
                            if (sel < farms.Count)
                            {
                                uint itemID = farms[sel].ItemID;
                                if (itemID != 0)
                                {
                                    MasterItem item = Master.GetItemRecord(itemID);
                                    if (item != null)
                                    {
                                        uint seedId = (uint)item.EffectValue;
                                        // IsChanged is raised only when Plant reports success.
                                        if (h.Plant(seedId, 5))
                                        {
                                            IsChanged = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        FarmCleaner();
    }

    /// <summary>
    /// Returns plates for the farms in area, numbered from 1 by ascending farm id. FindAll returns
    /// an empty list rather than null, so an area without farms gives an empty plate list.
    /// </summary>
    public List<FarmPlate> GetFarmPlates(AreaName area)
    {
        List<FarmPlate> plates = new List<FarmPlate>();
        List<FarmInfo> list = allFarms.FindAll(a => area.IsEqual(a.Area));
        if (list != null)
        {
            list.Sort((x, y) => { return (int)(x.Id - y.Id); });
            uint pos = 1;
            foreach (var l in list)
            {
                plates.Add(new FarmPlate(pos++, l));
            }
            return plates;
        }
        return null;
    }

    /// <summary>
    /// Finds the plate whose OwnerId equals familyId. Free farms report 0, so a familyId of 0 finds
    /// the first plate reporting no owner.
    /// </summary>
    public FarmPlate GetFarmPlateFromFamilyId(AreaName area, uint familyId)
    {
        List<FarmPlate> list = GetFarmPlates(area);
        if (list != null)
        {
            return list.Find(f => f.OwnerId == familyId);
        }
        return null;
    }
    public FarmPlate GetFarmPlateFromBlockId(AreaName area, uint blockId)
    {
        List<FarmPlate> list = GetFarmPlates(area);
        if (list != null)
        {
            // Undoes the two-blocks-per-farm layout: blocks 1 and 2 give plate 1, and blocks 3 and
            // 4 give plate 2.
            uint bID = 1 + ( blockId - 1) / 2;

            return list.Find(f => f.BlockId == bID);
        }
        return null;
    }

    /// <summary>
    /// Clears the owner and normal soils of every farm whose OwnerID matches no living,
    /// non-PvP-enemy human's current family id. Called after marriage merges and after automatic
    /// seeding.
    /// </summary>
    public void FarmCleaner()
    {
        //家持ちがいない家の畑を空にする
        if (allFarms != null && allFarms.Count > 0)
        {
            foreach (FarmInfo a in allFarms)
            {
                if (a.OwnerID != 0) {
                    bool okay = false;
                    foreach (var s in WorldData.Companys.DictHumans.Values) {
                        if( s.IsLiving && !s.IsEnemyPvP){
                            if( a.TestUserFarm(s.Profile.CurrentFamilyId) ){
                                okay = true;
                                break;
                            }
                        }
                    }
                    if (!okay){
                        a.SetOwner(0);
                        cleanupNormalFarm(a);
                    }
                }
            }
        }
    }
    /// <summary>
    /// True when no living non-PvP-enemy human belongs to oldFam; MarriagedOwn performs the same
    /// test inline.
    /// </summary>
    bool testFreeFamily(uint oldFam) {
        foreach (var w in WorldData.Companys.DictHumans.Values){
            if( w.IsLiving && !w.IsEnemyPvP){
                if( w.FamilyId == oldFam ){
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Brings a deserialized FarmData up to date with the current json. Farms with new ids are
    /// appended, and every non-None type of each farm is reconciled through UpdateBlock. Farms no
    /// longer in the json keep their id and owner but lose every soil list. A null argument is
    /// returned unchanged.
    /// </summary>
    public static FarmData LoadFarm(FarmData load)
    {
        if (load != null)
        {
            if (load.allFarms != null)
            {
                FarmData nextFD = new FarmData();
                //追加分のみ対応
                List<uint> add = getChangeFarm(load.allFarms, nextFD.allFarms);
                if (add != null && add.Count > 0)
                {
                    //追加分を登録する
                    foreach (uint a in add)
                    {
                        // The appended farm object comes from nextFD, so it starts unowned with
                        // fresh soils.
                        load.allFarms.Add(nextFD.allFarms.Find(f => f.Id == a));
                    }
                }

                //特定の条件変更分を修正
                foreach (FarmInfo fi in load.allFarms)
                {
                    foreach( GardenType i in System.Enum.GetValues (typeof(GardenType))) {
                        if( i == GardenType.None )
                            continue;
                        int pos = nextFD.allFarms.FindIndex(f => f.Id == fi.Id);
                        if (pos >= 0)
                        {
                            fi.UpdateBlock(i, nextFD.allFarms[pos].List(i));
                        }
                        else
                        {
                            fi.UpdateBlock(i, null);
                        }
                    }
                }
            }
            // Cleared even when farms were added or changed, so this reconciliation alone does not
            // mark the data for saving.
            load.IsChanged = false;
        }
        return load;
    }
    /// <summary>
    /// Returns the ids present in newer but not in older, in newer's order. Returns null rather
    /// than an empty list when there are none.
    /// </summary>
    static List<uint> getChangeFarm(List<FarmInfo> older,List<FarmInfo> newer)
    {
        List<uint> pos = new List<uint>();
        foreach (FarmInfo b in newer)
        {
            if (older.FindIndex(a => a.Id == b.Id) >= 0)
            { //同じIdがあったら古い農場のまま

            }
            else
            { //Idの設定が追加されていた
                pos.Add(b.Id);
            }
        }
        if (pos.Count > 0)
        {
            return pos;
        }
        return null;
    }
    /// <summary>
    /// Writes the farm count as a ushort, then each farm in list order; the protected
    /// FarmData(bool) constructor reads it back.
    /// </summary>
    public void SaveToStream()
    {
        if (allFarms != null && allFarms.Count > 0)
        {
            SaveManager.Write((ushort)allFarms.Count);
            for (int i = 0; i < allFarms.Count; i++)
            {
                allFarms [i].SaveToStream();
            }
        }
        else
        {
            SaveManager.Write((ushort)0);
        }
    }
    /// <summary>
    /// The bool argument only selects the stream-reading constructor, and its value is not used.
    /// </summary>
    public static FarmData LoadFromStream()
    {
        return new FarmData(true);
    }
    /// <summary>
    /// An empty save (count 0, as SaveToStream writes it) gives an empty list, as a new FarmData has.
    /// </summary>
    protected FarmData(bool load)
    {
        // The lazily built caches stay null here and are filled on first use, just as after the
        // json constructor.
        int len = SaveManager.ReadUShort();
        allFarms = new List<FarmInfo>();
        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                allFarms.Add(FarmInfo.LoadFromStream());
            }
        }
        IsChanged = false;
    }

    /// <summary>
    /// One AutoFarm row: a seed item, the garden type it applies to (zone), a weight read from
    /// wait, and either a season or a day range in which the row is active.
    /// </summary>
    public class AutoFarmInfo {
        uint seed;
        string zone;
        int rate;
        int beg,end;
        GameDate.Season season;
        public AutoFarmInfo(Dictionary<string,object> json){
            if (json.ContainsKey ("seed")) {
                // The seed column is a label converted by ItemLabel. A missing column gives 0,
                // which UpdateAutoSeed skips.
                seed = ItemLabel.Label2Value( (string)json ["seed"]);
            } else {
                seed = 0;
            }
            if (json.ContainsKey ("zone")) {
                zone = (string)json ["zone"];
            } else {
                zone = null;
            }
            if (json.ContainsKey ("wait")) {
                rate = int.Parse ((string)json ["wait"]);
            } else {
                rate = 0;
            }
            if (json.ContainsKey ("beg")) {
                // beg and end are stored one lower than their json values, so beg 1 and end 10
                // become 0 and 9. They are compared with Today.ValueDay inclusively, and a missing
                // column gives -1.
                beg = int.Parse ((string)json ["beg"])-1;
            } else {
                beg = -1;
            }
            if (json.ContainsKey ("end")) {
                end = int.Parse ((string)json ["end"])-1;
            } else {
                end = -1;
            }
            if (json.ContainsKey ("season")) {
                season = EnumUtility.Parse<GameDate.Season>( (string)json ["season"]);
            } else {
                season = GameDate.Season.None;
            }
        }
        public uint ItemID {
            get{ return seed; }
        }
        public int Rate {
            get{ return rate; }
        }
        /// <summary>
        /// Active only when zone equals gType's name. A set season must equal today's ValueSeason4,
        /// and the day range is then ignored. Without a season, the day must lie in beg..end, so a
        /// row with neither fails on any day of 0 or more.
        /// </summary>
        public bool IsEnable(GardenType gType){
            if (zone != null) {
                int day = WorldData.SaveData.Today.ValueDay;
                if (season != GameDate.Season.None) {
                    if (WorldData.SaveData.Today.ValueSeason4 != season)
                        return false;
                } else if (day < beg || end < day) {
                    return false;
                }
                if (zone.Equals (gType.ToString ())) {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Display view of one farm in an area: its plate number and its owner's details.
    /// </summary>
    public class FarmPlate {
        uint blockId;
        FarmInfo farmInfo;
        public FarmPlate(uint block,FarmInfo data){
            blockId=block;
            farmInfo = data;
        }
        public uint BlockId {
            get{
                return blockId;
            }
        }
        public string Address {
            get{
                if (farmInfo != null) {
                    // Joins the area's display name and the plate number with a full-width dash.
                    return string.Format ("{0}－{1}", AreaData.GetAreaName (farmInfo.Area), blockId);
                }
                return null;
            }
        }
        /// <summary>
        /// Returns 0 for a free farm and OwnerID otherwise, which may be a derived house-soil
        /// owner.
        /// </summary>
        public uint OwnerId
        {
            get {
                if (farmInfo != null && !farmInfo.IsFree) {
                    return farmInfo.OwnerID;
                }
                return 0;
            }
        }
        /// <summary>
        /// Formats the owner family's name with the FamilyFormat text. Returns null when the farm
        /// is free or the family is not found.
        /// </summary>
        public string OwnerName {
            get{
                if (farmInfo != null && !farmInfo.IsFree) {
                    FamilyData family = WorldData.FindFamily (farmInfo.OwnerID);
                    if (family != null)
                        return string.Format (SystemTextExt.GetText (SystemText.FamilyFormat), family.Name);
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the display name of the owner family's home area, or null when the farm is free
        /// or the family is not found.
        /// </summary>
        public string OwnerHome {
            get{
                if (farmInfo != null && !farmInfo.IsFree) {
                    FamilyData family = WorldData.FindFamily (farmInfo.OwnerID);
                    if (family != null)
                        return AreaData.GetAreaName (family.HomeArea);
                }
                return null;
            }
        }
    }
}
