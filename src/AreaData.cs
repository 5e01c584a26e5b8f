/*
 * Serves per-area settings read from a localized JSON table and answers questions built on them:
 * names, scenes, music, weather groupings, prices, map positions and which places a character may
 * enter. The private allAreaInfo property loads the table on first use into the areaInfos
 * dictionary, keyed by the area's ushort value. Single-area lookups go through getAreaInfo, which
 * falls back to a fresh default record for areas absent from the table. Several properties scan
 * that dictionary by type or flag and cache the result in static fields, so they reflect the table
 * as loaded at first access. Entry rules combine the table with dungeon master records, schedule
 * reservations, premium status and each human's group and licences in TestDungeonLicense, which
 * also filters random wandering and dungeon picks.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public static class AreaData
{
  public const int FarmBlockNum = 8;
  public const int FarmSoilNum = 12;

  /// <summary>
  /// The table's type and discount columns are read into these values through EnumUtility.Parse.
  /// Type drives the area finders below, and of the discount values HomePrice reacts only to Farm,
  /// Knight and Magic.
  /// </summary>
  public enum AreaType
  {
    None, Port, Home, Farm, Dungeon, King, Knight, Striker, Magic, Tavern, Miko, Priest,
    Entrance, AccessFarm, Stadium1, Stadium2, Stadium3, Pub, Market, PublicSpace,
    AccessDungeon, AccessDungeon1_k, AccessDungeon2_k, AccessDungeon3_k,
    AccessDungeon1_s, AccessDungeon2_s, AccessDungeon3_s,
    AccessDungeon1_m, AccessDungeon2_m, AccessDungeon3_m,
    AtriumGarden, GreenHouse, CraftKnight, CraftStriker, CraftGunner, Ranch,
    CowShed, CraftCheese, Orchard, ImportShop, SocietyHall, Parliament, Thermae,
    Rendezvous, Alter, OutsideStadium1, OutsideStadium2, StrikerVillage, Bazaar,
    EventDungeon, Reserved, Home2F, Striker2F,
  };

  /// <summary>
  /// Groups areas for the outdoor tests below. For options, the caves, Unknown and Indoor are not
  /// outside. For BGM and talk, only Plain, Forest and Mountain count as outside.
  /// </summary>
  public enum WeatherZone
  {
    Unknown,
    /// <summary>
    /// 屋内
    /// </summary>
    Indoor,
    /// <summary>
    /// 平原
    /// </summary>
    Plain,
    /// <summary>
    /// 森
    /// </summary>
    Forest,
    /// <summary>
    /// 山
    /// </summary>
    Mountain,
    /// <summary>
    /// こもれび森
    /// </summary>
    ShadyForest,
    /// <summary>
    /// たそがれ森
    /// </summary>
    DuskyForest,
    /// <summary>
    /// 闇夜の森
    /// </summary>
    DarkForest,
    /// <summary>
    /// こもれび洞穴
    /// </summary>
    ShadyCave,
    /// <summary>
    /// たそがれ洞穴
    /// </summary>
    DuskyCave,
    /// <summary>
    /// 闇夜の洞穴
    /// </summary>
    DarkCave,
  }

  /// <summary>
  /// Read from the map_type column; IsHomeArea tests MyHome here rather than AreaType.Home.
  /// </summary>
  public enum MapType
  {
    None, Normal, MyHome, MyFarm, Tavern, Library
  }

  /// <summary>
  /// Fixed areas returned directly, without a table lookup.
  /// </summary>
  public static AreaName YomiArea { get { return AreaName.area_yomi; } }

  public static AreaName BegBeastArea { get { return AreaName.area_trail; } }

  /// <summary>
  /// Read from the keyword column. A value other than Unknown marks an area as a home:
  /// FreeRandomAreas skips such areas, and IsUnlockedHouse and TestEnableLeaderHouse branch on the
  /// value.
  /// </summary>
  public enum HomeCategory
  {
    Unknown,
    Unique,
    Residence,
    Castle,
    Striker,
    Gunner,
    Farmer,
    Fountain,
    Tavern,
  }

  /// <summary>
  /// Unknown maps to the all-categories label, so it doubles as the no-filter choice; null comes
  /// back only for a value outside the declared members.
  /// </summary>
  public static string GetHomeCategoryLabel(HomeCategory category)
  {
    switch(category) {
      case HomeCategory.Unknown: return SystemText.HomeCategoryAll.GetText();
      case HomeCategory.Unique: return SystemText.HomeCategoryUnique.GetText();
      case HomeCategory.Residence: return SystemText.HomeCategoryResidence.GetText();
      case HomeCategory.Castle: return SystemText.HomeCategoryCastle.GetText();
      case HomeCategory.Striker: return SystemText.HomeCategoryStriker.GetText();
      case HomeCategory.Gunner: return SystemText.HomeCategoryGunner.GetText();
      case HomeCategory.Farmer: return SystemText.HomeCategoryFarmer.GetText();
      case HomeCategory.Fountain: return SystemText.HomeCategoryFountain.GetText();
      case HomeCategory.Tavern: return SystemText.HomeCategoryTavern.GetText();
    }
    return null;
  }

  /// <summary>
  /// Holds one table row. The loader starts from None and overwrites only the columns present, so
  /// None's values are the defaults for every missing column.
  /// </summary>
  private class areaInfo
  {
    /// <summary>
    /// Builds a new instance on each access, which the loader relies on because it mutates the
    /// returned record per row; a shared instance would make every row the same object. Missing
    /// rows thus read Price 10000000, ColliderR 2, and a null name, scene and music.
    /// </summary>
    public static areaInfo None
    {
      get
      {
        return new areaInfo(AreaName.unknown, null, AreaType.None, HomeCategory.Unknown, 10000000,
          AreaType.None, null, null, null, WeatherZone.Unknown, MapType.None, false, false,
          false, false, false, false, false, 0f, 0f, 0, 0f, 0f, 2f);
      }
    }

    public AreaName Area;
    public string Name;
    public AreaType Type;
    public HomeCategory Keyword;
    public int Price;
    public AreaType Discount;
    public string Bgm;
    public string BgmNight; // Use when weather is fair & night-time.
    public string Scene;
    public WeatherZone Weather;
    public bool IsMofu;
    public bool IsMine;
    public bool IsHerb;
    public bool IsFishing;
    public bool IsPlant;
    public bool IsDateSpot;
    public bool IsDelivery;
    public MapType Map;
    public float AutoMoveX; // スポーン地点をオーバーライドする。
    public float AutoMoveY; // スポーン地点をオーバーライドする。
    public int CameraType; // 0: ズーム機能なし 1,2: ズームあり 5,6: 最初 50%ズーム
    public float MapX;// マップ座標
    public float MapY;// マップ座標
    public float ColliderR;


    public areaInfo(AreaName area, string name, AreaType type, HomeCategory keyword, int price,
      AreaType discount, string bgm, string bgmNight, string scene, WeatherZone weather, MapType map,
      bool isMofu, bool isMine, bool isHerb, bool isFishing, bool isPlant, bool isDateSpot, bool isDelivery, float autoMoveX, float autoMoveY,
      int cameraType, float mapX, float mapY, float colliderR)
    {
      Area = area;
      Name = name;
      Type = type;
      Keyword = keyword;
      Price = price;
      Discount = discount;
      Bgm = bgm;
      BgmNight = bgmNight;
      Scene = scene;
      Weather = weather;
      IsMofu = isMofu;
      IsMine = isMine;
      IsHerb = isHerb;
      IsFishing = isFishing;
      IsPlant = isPlant;
      IsDateSpot = isDateSpot;
      IsDelivery = isDelivery;
      Map = map;
      AutoMoveX = autoMoveX;
      AutoMoveY = autoMoveY;
      CameraType = cameraType;
      // 地図座標
      MapX = mapX;
      MapY = mapY;
      ColliderR = colliderR;
    }

    /// <summary>
    /// False for None and for any row whose key parsed to AreaName.unknown.
    /// </summary>
    public bool IsExist { get { return Area != AreaName.unknown; } }
  }

  /// <summary>
  /// Null until the first successful load. It stays null if the resource is not found, so the next
  /// access tries to load again.
  /// </summary>
  private static Dictionary<ushort, areaInfo> areaInfos;

  /// <summary>
  /// Casts to ushort to match the dictionary key. An absent area yields a fresh None record, so
  /// callers get defaults such as AreaType.None and WeatherZone.Unknown instead of an exception.
  /// </summary>
  private static areaInfo getAreaInfo(AreaName area)
  {
    return allAreaInfo.ContainsKey((ushort)area) ? allAreaInfo[(ushort)area] : areaInfo.None;
  }

  /// <summary>
  /// [使用SaveDataHelperXlsx型式]
  /// </summary>
  private static Dictionary<ushort, areaInfo> allAreaInfo
  {
    get
    {
      // Loads once; after areaInfos is set, this property keeps returning the same dictionary.
      if (areaInfos == null) {
        Dictionary<ushort, areaInfo> save = new Dictionary<ushort, areaInfo>();
        // The resource name appends LanguageSettings.ResourceFooter, so the table loaded depends
        // on the language at first access; a later language change does not reload it.
        var resJson = ResourceLoad.Json("AreaData" + LanguageSettings.ResourceFooter);
        if (resJson != null) {
          foreach (var row in resJson) {
            // The row key names the area, and the parsed value serves both as the dictionary key
            // and as info.Area.
            var area = EnumUtility.Parse<AreaName>(row.Key);
            areaInfo info = areaInfo.None;
            info.Area = area;
            // Each column is cast to string, so a value stored in the JSON as a number or bool
            // throws here. Empty strings are treated like missing columns and keep the default.
            Dictionary<string, object> dic = (Dictionary<string, object>)row.Value;
            if (dic != null) {
              string work = dic.ContainsKey("name") ? (string)dic["name"] : null;
              if (!string.IsNullOrEmpty(work)) info.Name = work;
              work = dic.ContainsKey("type") ? (string)dic["type"] : null;
              if (!string.IsNullOrEmpty(work)) info.Type = EnumUtility.Parse<AreaType>(work);
              work = dic.ContainsKey("keyword") ? (string)dic["keyword"] : null;
              if (!string.IsNullOrEmpty(work)) info.Keyword = EnumUtility.Parse<HomeCategory>(work);
              work = dic.ContainsKey("price") ? (string)dic["price"] : null;
              if (!string.IsNullOrEmpty(work)) info.Price = UnityUtility.ParseInt(work);
              work = dic.ContainsKey("discount") ? (string)dic["discount"] : null;
              if (!string.IsNullOrEmpty(work)) info.Discount = EnumUtility.Parse<AreaType>(work);
              work = dic.ContainsKey("bgm") ? (string)dic["bgm"] : null;
              if (!string.IsNullOrEmpty(work)) info.Bgm = work;
              work = dic.ContainsKey("bgm_night") ? (string)dic["bgm_night"] : null;
              if (!string.IsNullOrEmpty(work)) info.BgmNight = work;
              work = dic.ContainsKey("scene") ? (string)dic["scene"] : null;
              if (!string.IsNullOrEmpty(work)) info.Scene = work;
              work = dic.ContainsKey("WeatherType") ? (string)dic["WeatherType"] : null;
              if (!string.IsNullOrEmpty(work)) info.Weather = EnumUtility.Parse<WeatherZone>(work);
              work = dic.ContainsKey("map_type") ? (string)dic["map_type"] : null;
              if (!string.IsNullOrEmpty(work)) info.Map = EnumUtility.Parse<MapType>(work);
              work = dic.ContainsKey("Mofu") ? (string)dic["Mofu"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsMofu = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("Mine") ? (string)dic["Mine"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsMine = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("Herb") ? (string)dic["Herb"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsHerb = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("Fishing") ? (string)dic["Fishing"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsFishing = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("Plant") ? (string)dic["Plant"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsPlant = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("DateSpot") ? (string)dic["DateSpot"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsDateSpot = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("Delivery") ? (string)dic["Delivery"] : null;
              if (!string.IsNullOrEmpty(work)) info.IsDelivery = UnityUtility.ParseBool(work);
              work = dic.ContainsKey("automove_x") ? (string)dic["automove_x"] : null;
              if (!string.IsNullOrEmpty(work)) info.AutoMoveX = UnityUtility.ParseFloat(work);
              work = dic.ContainsKey("automove_y") ? (string)dic["automove_y"] : null;
              if (!string.IsNullOrEmpty(work)) info.AutoMoveY = UnityUtility.ParseFloat(work);
              work = dic.ContainsKey("CameraType") ? (string)dic["CameraType"] : null;
              // Multiplying puts table values onto the scale described at the field. For example,
              // a table value 1 becomes 3 and 2 becomes 6, while an absent column keeps 0.
              if (!string.IsNullOrEmpty(work)) info.CameraType = UnityUtility.ParseInt(work) * 3; //旧設定を--に統一する為の修正
              work = dic.ContainsKey("map_x") ? (string)dic["map_x"] : null;
              if (!string.IsNullOrEmpty(work)) info.MapX = UnityUtility.ParseFloat(work);
              work = dic.ContainsKey("map_y") ? (string)dic["map_y"] : null;
              if (!string.IsNullOrEmpty(work)) info.MapY = UnityUtility.ParseFloat(work);
              work = dic.ContainsKey("collider_r") ? (string)dic["collider_r"] : null;
              if (!string.IsNullOrEmpty(work)) info.ColliderR = UnityUtility.ParseFloat(work);
            }
            // Add throws if two keys parse to the same area, so every row must name a distinct
            // area.
            save.Add((ushort)area, info);
          }
          // The dictionary is published only after all rows parse, so a throw partway through
          // leaves areaInfos null.
          areaInfos = save;
        }
      }
      return areaInfos;
    }
  }

  public static HomeCategory GetHomeKeyword(AreaName home)
  {
    return getAreaInfo(home).Keyword;
  }

  /// <summary>
  /// Returns false when the human, or her husband, is the family leader and the current home's
  /// keyword is Unique, Residence or Striker. Every other category, including Unknown, passes. In
  /// the condition &amp;&amp; binds tighter than ||, so the husband's id is read only when
  /// GetHusband is non-null.
  /// </summary>
  public static bool TestEnableLeaderHouse(HumanData man)
  {
    // 引退する前のヒューマンに対する自宅情報なので、配偶者の自宅を参照する
    switch (GetHomeKeyword(man.HomeArea)) {
      case AreaData.HomeCategory.Unique: // 唯一の家の場合、族長と族長の配偶者をはじく。
        if (man.Familys.Leader == man.ManId || man.GetHusband != null && man.Familys.Leader == man.GetHusband.ManId) { return false; }
        break;
      case AreaData.HomeCategory.Residence: // 族長の家も一つの家業しか貰えない
      case AreaData.HomeCategory.Striker: // 一人しか貰えない
        if (man.Familys.Leader == man.ManId || man.GetHusband != null && man.Familys.Leader == man.GetHusband.ManId) { return false; }
        break;
    }
    return true;
  }

  public static WeatherZone GetWeatherZone(AreaName area)
  {
    return getAreaInfo(area).Weather;
  }

  /// <summary>
  /// True for Plain, Forest, Mountain and the three named forests. False for the three caves,
  /// Indoor and Unknown, and Unknown includes areas absent from the table.
  /// </summary>
  public static bool IsOutsideOption(AreaName area)
  {
    WeatherZone zone = GetWeatherZone(area);
    switch (zone) {
      case WeatherZone.ShadyCave:
      case WeatherZone.DuskyCave:
      case WeatherZone.DarkCave:
        return false;
      default:
        switch (zone) {
          case WeatherZone.Unknown:
          case WeatherZone.Indoor:
            return false;
        }
        return true;
    }
  }

  /// <summary>
  /// Only Indoor counts. Unknown and the caves are neither inside here nor outside in
  /// IsOutsideOption.
  /// </summary>
  public static bool IsInside(AreaName area)
  {
    WeatherZone zone = GetWeatherZone(area);
    switch (zone) {
      case WeatherZone.Indoor:
        return true;
    }
    return false;
  }

  /// <summary>
  /// True for Plain, Forest and Mountain, and for any zone value outside the declared members. The
  /// named forests return false here even though IsOutsideOption treats them as outside.
  /// </summary>
  public static bool IsOutsideBGM(AreaName area)
  {
    switch (GetWeatherZone(area)) {
      case WeatherZone.Unknown:
      case WeatherZone.Indoor:
      case WeatherZone.ShadyForest:
      case WeatherZone.DuskyForest:
      case WeatherZone.DarkForest:
      case WeatherZone.ShadyCave:
      case WeatherZone.DuskyCave:
      case WeatherZone.DarkCave:
        return false;
      default:
        return true;
    }
  }

  /// <summary>
  /// Lists the same three zones explicitly, so it agrees with IsOutsideBGM for every declared
  /// member.
  /// </summary>
  public static bool IsOutsideTalk(AreaName area)
  {
    switch (GetWeatherZone(area)) {
      case WeatherZone.Plain:
      case WeatherZone.Forest:
      case WeatherZone.Mountain:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Counts EventDungeon as a dungeon, while DungeonAreas lists only Dungeon-type areas.
  /// </summary>
  public static bool IsDungeon(AreaName area)
  {
    AreaType type = GetAreaType(area);
    if (type == AreaType.Dungeon || type == AreaType.EventDungeon) {
      return true;
    }
    return false;
  }
  public static bool IsEventDungeon(AreaName area)
  {
    if (GetAreaType(area) == AreaType.EventDungeon) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Returns null when entry is allowed or the check does not apply, which is the case for a null
  /// human or a non-dungeon area. Otherwise it returns the text of the first failing reason, in
  /// this order: missing or inactive record, midnight, licence, reservation. The licence call
  /// passes testReserve false, so reservations are reported by the later branch with their own
  /// message.
  /// </summary>
  public static string CheckDungeonLicense(AreaName area, HumanData man)
  {
    if (man != null && IsDungeon(area)) {
      var dData = Master.GetDungeonRecord(area);
      if (dData == null || dData.IsActiveDate == false) {
        return SystemText.DungeonOutOfPeriod.GetText();
      }
      else if (WorldData.SaveData.Today.IsMidNight) {
        return SystemText.DungeonCancelNight.GetText();
      }
      else if (TestDungeonLicense(man, area, false) == false) {
        // The licence text from the master record fills the format placeholder. A missing record
        // already returned above, so the record exists at this point.
        return string.Format(SystemText.DungeonCannotEnter.GetText(), GetDungeonLicenseText(area));
      }
      else if (ScheduleSystem.IsReservedEvent || GameSystem.Instance.ScheduleManager.TestReserve(WorldData.PlayerData, area)) {
        return SystemText.DungeonCancelEnter.GetText();
      }
    }
    return null;
  }

  /// <summary>
  /// Only a null message means allowed; an empty string counts as a refusal.
  /// </summary>
  public static bool IsDungeonLicense(AreaName area, HumanData man)
  {
    return CheckDungeonLicense(area, man) == null;
  }

  public static string GetSceneName(AreaName key)
  {
    return getAreaInfo(key).Scene;
  }

  /// <summary>
  /// Resolves the area from WorldData.LoadCurrentAreaName on each access; nothing is cached.
  /// </summary>
  public static string CurrentSceneName { get { return GetSceneName(WorldData.LoadCurrentAreaName); } }

  public static string GetAreaName(AreaName key)
  {
    return getAreaInfo(key).Name;
  }

  public static string CurrentAreaName { get { return GetAreaName(WorldData.LoadCurrentAreaName); } }

  public static AreaType GetAreaType(AreaName key)
  {
    return getAreaInfo(key).Type;
  }

  public static AreaType GetDiscountType(AreaName key)
  {
    return getAreaInfo(key).Discount;
  }

  /// <summary>
  /// Lazy caches for single areas found by type. Each field starts as AreaName.unknown, which
  /// findArea also returns when no row matches, so an area missing from the table is searched for
  /// again on every access.
  /// </summary>
  static AreaName cacheMikoHome = AreaName.unknown;
  static AreaName cachePriestHome = AreaName.unknown;
  static AreaName cacheKingHome = AreaName.unknown;
  static AreaName cacheKnightLeaderHome = AreaName.unknown;
  static AreaName cacheGunnerLeaderHome = AreaName.unknown;

  public static AreaType CurrentAreaType { get { return GetAreaType(WorldData.LoadCurrentAreaName); } }

  /// <summary>
  /// Scans every row and builds a new list on each call, so callers may modify the result without
  /// affecting anyone else. The order follows the dictionary's enumeration.
  /// </summary>
  static List<AreaName> findAreas(AreaType type)
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.Type == type) { areas.Add(info.Area); }
    }
    return areas;
  }

  /// <summary>
  /// Returns the first match in the dictionary's enumeration order. When several rows share a type,
  /// the result depends on that order.
  /// </summary>
  static AreaName findArea(AreaType type)
  {
    foreach (var info in allAreaInfo.Values) {
      if (info.Type == type) { return info.Area; }
    }
    return AreaName.unknown;
  }

  /// <summary>
  /// The flag finders below follow the same pattern, each selecting rows by one boolean column.
  /// </summary>
  static List<AreaName> findMofuAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsMofu) { areas.Add(info.Area); }
    }
    return areas;
  }

  static List<AreaName> findMineAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsMine) { areas.Add(info.Area); }
    }
    return areas;
  }

  static List<AreaName> findHerbAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsHerb) { areas.Add(info.Area); }
    }
    return areas;
  }

  static List<AreaName> findFishingAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsFishing) { areas.Add(info.Area); }
    }
    return areas;
  }

  /// <summary>
  /// True when the area is not the fomos area, the current hour lies between Morning and Night
  /// inclusive, and ZoneData gives a positive fishing hit value for today. The Fishing flag from
  /// the table is not checked here.
  /// </summary>
  public static bool IsFishingSpot(AreaName area)
  {
    if (!IsFomosArea(area) && WorldData.SaveData.Today.ValueHour >= GameDate.Hour.Morning &&
      WorldData.SaveData.Today.ValueHour <= GameDate.Hour.Night && ZoneData.GetFishingHitValue(area, WorldData.SaveData.Today) > 0) {
      return true;
    }
    return false;
  }

  static List<AreaName> findPlantAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsPlant) { areas.Add(info.Area); }
    }
    return areas;
  }

  static List<AreaName> findDateSpotAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsDateSpot) { areas.Add(info.Area); }
    }
    return areas;
  }

  static List<AreaName> findDeliveryAreas()
  {
    List<AreaName> areas = new List<AreaName>();
    foreach (var info in allAreaInfo.Values) {
      if (info.IsDelivery) { areas.Add(info.Area); }
    }
    return areas;
  }

  /// <summary>
  /// Linear scan; a null array yields false.
  /// </summary>
  public static bool IsContainsArea(AreaName[] areas, AreaName key)
  {
    if (areas != null) {
      for (int loop = 0; loop < areas.Length; ++loop) {
        var area = areas[loop];
        if (area == key) { return true; }
      }
    }
    return false;
  }

  /// <summary>
  /// Rebuilt by a full scan on every access, unlike the single-area properties, which cache.
  /// </summary>
  public static List<AreaName> HomeAreas { get { return findAreas(AreaType.Home); } }

  public static List<AreaName> DungeonAreas { get { return findAreas(AreaType.Dungeon); } }

  public static List<AreaName> TravelerHomes { get { return findAreas(AreaType.Tavern); } }

  public static List<AreaName> StrikerHomes { get { return findAreas(AreaType.Striker); } }

  /// <summary>
  /// Returns a single area, cached after the first successful search.
  /// </summary>
  public static AreaName MikoHomes
  {
    get
    {
      if (cacheMikoHome.IsUnknown()) {
        cacheMikoHome = findArea(AreaType.Miko);
      }
      return cacheMikoHome;
    }
  }

  public static AreaName PriestHomes
  {
    get
    {
      if (cachePriestHome.IsUnknown()) {
        cachePriestHome = findArea(AreaType.Priest);
      }
      return cachePriestHome;
    }
  }

  public static AreaName KingHomes
  {
    get
    {
      if (cacheKingHome.IsUnknown()) {
        cacheKingHome = findArea(AreaType.King);
      }
      return cacheKingHome;
    }
  }

  /// <summary>
  /// Picks the Knight-type area whose keyword is Unique. List.Find yields default(AreaName) when no
  /// Knight area has that keyword.
  /// </summary>
  public static AreaName KnightLeaderHomes
  {
    get
    {
      if (cacheKnightLeaderHome.IsUnknown()) {
        List<AreaName> homes = findAreas(AreaType.Knight);
        if (homes != null && homes.Count > 0) {
          cacheKnightLeaderHome = homes.Find(g => GetHomeKeyword(g) == HomeCategory.Unique);
        }
      }
      return cacheKnightLeaderHome;
    }
  }

  /// <summary>
  /// Same search as KnightLeaderHomes, but over Magic-type areas.
  /// </summary>
  public static AreaName GunnerLeaderHomes
  {
    get
    {
      if (cacheGunnerLeaderHome.IsUnknown()) {
        List<AreaName> homes = findAreas(AreaType.Magic);
        if (homes != null && homes.Count > 0) {
          cacheGunnerLeaderHome = homes.Find(g => GetHomeKeyword(g) == HomeCategory.Unique);
        }
      }
      return cacheGunnerLeaderHome;
    }
  }

  public static List<AreaName> Farms { get { return findAreas(AreaType.Farm); } }

  /// <summary>
  /// Selects Home-type areas by their discount column, the same column HomePrice uses to cut the
  /// price to a tenth. KnightHomes, for example, are the homes discounted for the Knight group.
  /// </summary>
  static List<AreaName> getDiscountHouse(AreaType aType)
  {
    List<AreaName> homes = findAreas(AreaType.Home);
    List<AreaName> houses = new List<AreaName>();
    foreach (var home in homes) {
      if (GetDiscountType(home) == aType) { houses.Add(home); }
    }
    return houses;
  }

  public static List<AreaName> KnightHomes { get { return getDiscountHouse(AreaType.Knight); } }

  public static List<AreaName> GunnerHomes { get { return getDiscountHouse(AreaType.Magic); } }

  public static List<AreaName> FarmersHomes { get { return getDiscountHouse(AreaType.Farm); } }

  static AreaName thermaeArea = AreaName.unknown;

  /// <summary>
  /// サウナ
  /// </summary>
  public static AreaName ThermaeArea
  {
    get
    {
      if (thermaeArea.IsUnknown()) {
        thermaeArea = findArea(AreaType.Thermae);
      }
      return thermaeArea;
    }
  }

  static AreaName ladaHouse = AreaName.unknown;

  /// <summary>
  /// ラーダーの家
  /// </summary>
  public static AreaName LadaHouse
  {
    get
    {
      if (ladaHouse.IsUnknown()) {
        ladaHouse = findArea(AreaType.CowShed);
      }
      return ladaHouse;
    }
  }

  static AreaName cheeseArea = AreaName.unknown;

  /// <summary>
  /// チーズ工房
  /// </summary>
  public static AreaName CraftCheeseArea
  {
    get
    {
      if (cheeseArea.IsUnknown()) {
        cheeseArea = findArea(AreaType.CraftCheese);
      }
      return cheeseArea;
    }
  }

  static AreaName craftKingArea = AreaName.unknown;

  public static AreaName CraftKnightArea
  {
    get
    {
      if (craftKingArea.IsUnknown()) {
        craftKingArea = findArea(AreaType.CraftKnight);
      }
      return craftKingArea;
    }
  }

  static AreaName craftStrikerArea = AreaName.unknown;

  public static AreaName CraftStrikerArea
  {
    get
    {
      if (craftStrikerArea.IsUnknown()) {
        craftStrikerArea = findArea(AreaType.CraftStriker);
      }
      return craftStrikerArea;
    }
  }

  static AreaName craftGunnerArea = AreaName.unknown;

  public static AreaName CraftGunnerArea
  {
    get
    {
      if (craftGunnerArea.IsUnknown()) {
        craftGunnerArea = findArea(AreaType.CraftGunner);
      }
      return craftGunnerArea;
    }
  }

  static AreaName atriumGardenArea = AreaName.unknown;

  public static AreaName AtriumGardenArea
  {
    get
    {
      if (atriumGardenArea.IsUnknown()) {
        atriumGardenArea = findArea(AreaType.AtriumGarden);
      }
      return atriumGardenArea;
    }
  }

  static AreaName greenHouseArea = AreaName.unknown;

  public static AreaName GreenHouseArea
  {
    get
    {
      if (greenHouseArea.IsUnknown()) {
        greenHouseArea = findArea(AreaType.GreenHouse);
      }
      return greenHouseArea;
    }
  }

  static AreaName orchardArea = AreaName.unknown;

  public static AreaName OrchardArea
  {
    get
    {
      if (orchardArea.IsUnknown()) {
        orchardArea = findArea(AreaType.Orchard);
      }
      return orchardArea;
    }
  }

  static AreaName pubArea = AreaName.unknown;

  public static AreaName PubArea
  {
    get
    {
      if (pubArea.IsUnknown()) {
        pubArea = findArea(AreaType.Pub);
      }
      return pubArea;
    }
  }

  static AreaName marketArea = AreaName.unknown;

  public static AreaName MarketArea
  {
    get
    {
      if (marketArea.IsUnknown()) {
        marketArea = findArea(AreaType.Market);
      }
      return marketArea;
    }
  }

  static AreaName importShopArea = AreaName.unknown;

  public static AreaName ImportShopArea
  {
    get
    {
      if (importShopArea.IsUnknown()) {
        importShopArea = findArea(AreaType.ImportShop);
      }
      return importShopArea;
    }
  }

  static AreaName stadium2Area = AreaName.unknown;

  public static AreaName Stadium2Area
  {
    get
    {
      if (stadium2Area.IsUnknown()) {
        stadium2Area = findArea(AreaType.Stadium2);
      }
      return stadium2Area;
    }
  }

  static AreaName societyHalLArea = AreaName.unknown;

  public static AreaName SocietyHallArea
  {
    get
    {
      if (societyHalLArea.IsUnknown()) {
        societyHalLArea = findArea(AreaType.SocietyHall);
      }
      return societyHalLArea;
    }
  }

  static AreaName parliamentArea = AreaName.unknown;

  public static AreaName ParliamentArea
  {
    get
    {
      if (parliamentArea.IsUnknown()) {
        parliamentArea = findArea(AreaType.Parliament);
      }
      return parliamentArea;
    }
  }

  public static List<AreaName> LadaRanch { get { return findAreas(AreaType.Ranch); } }

  /// <summary>
  /// Built once from the Mofu flag, minus the areas NPCs cannot enter, and kept from then on. The
  /// same array instance is returned on every access, so writing into it changes what later callers
  /// see; the arrays below work the same way.
  /// </summary>
  static AreaName[] mofuAreas;

  public static AreaName[] MofuAreas
  {
    get
    {
      if (mofuAreas == null) {
        List<AreaName> areas = findMofuAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        mofuAreas = areas.ToArray();
      }
      return mofuAreas;
    }
  }

  static AreaName[] mineAreas;

  public static AreaName[] MineAreas
  {
    get
    {
      if (mineAreas == null) {
        List<AreaName> areas = findMineAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        mineAreas = areas.ToArray();
      }
      return mineAreas;
    }
  }

  static AreaName[] herbAreas;

  public static AreaName[] HerbAreas
  {
    get
    {
      if (herbAreas == null) {
        List<AreaName> areas = findHerbAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        herbAreas = areas.ToArray();
      }
      return herbAreas;
    }
  }

  static AreaName[] fishingAreas;

  public static AreaName[] FishingAreas
  {
    get
    {
      if (fishingAreas == null) {
        List<AreaName> areas = findFishingAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        fishingAreas = areas.ToArray();
      }
      return fishingAreas;
    }
  }

  /// <summary>
  /// Tests the filtered list, so the PvP arena, Reserved areas and the fomos area return false even
  /// if their Fishing flag is set.
  /// </summary>
  public static bool IsAreaFishing(AreaName area)
  {
    return IsContainsArea(FishingAreas, area);
  }

  /// <summary>
  /// For a fish-master human, keeps the current area plus the spots fishable right now, and falls
  /// back to the full list when nothing remains; every other mob gets the full cached array. For
  /// example, at an hour outside Morning to Night, a master standing in an area not on the list
  /// loses every entry and so receives the full list.
  /// </summary>
  public static AreaName[] GetFishingSpotAreas(AnimalData mob)
  {
    if (mob != null && mob.IsHuman && mob.GetHuman.IsFishMaster) {
      // Copies the array so that RemoveAll does not alter the cached one.
      List<AreaName> fishers = new List<AreaName>(FishingAreas);
      fishers.RemoveAll(f => f != mob.NowArea && !IsFishingSpot(f));
      if (fishers.Count > 0) {
        return fishers.ToArray();
      }
    }
    return FishingAreas;
  }

  static AreaName[] plantAreas;

  public static AreaName[] PlantAreas
  {
    get
    {
      if (plantAreas == null) {
        List<AreaName> areas = findPlantAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        plantAreas = areas.ToArray();
      }
      return plantAreas;
    }
  }

  public static List<AreaName> RendezvousAreas { get { return findAreas(AreaType.Rendezvous); } }

  static AreaName[] deliveryAreas;

  public static AreaName[] DeliveryAreas
  {
    get
    {
      if (deliveryAreas == null) {
        List<AreaName> areas = findDeliveryAreas();
        areas.RemoveAll(IsCanNotEnterNPCArea);
        deliveryAreas = areas.ToArray();
      }
      return deliveryAreas;
    }
  }

  /// <summary>
  /// Returns the category whose achievement the player still lacks. It returns Unknown when nothing
  /// blocks the house: a null or non-player human, a house the player already has, a Residence, or
  /// any category not listed.
  /// </summary>
  public static HomeCategory IsUnlockedHouse(HumanData pc, AreaName house)
  {
    // 家を持っているならケア処理不要
    if (pc != null && pc.IsPlayer) {
      if (pc.TestHome(house)) { return HomeCategory.Unknown; }
      switch (GetHomeKeyword(house)) {
        case HomeCategory.Fountain:
          if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Rich)) {
            return HomeCategory.Fountain;
          }
          break;
        case HomeCategory.Castle:
          if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Knight)) {
            return HomeCategory.Castle;
          }
          break;
        case HomeCategory.Farmer:
          if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Farmer)) {
            return HomeCategory.Farmer;
          }
          break;
        case HomeCategory.Gunner:
          if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Gunner)) {
            return HomeCategory.Gunner;
          }
          break;
        case HomeCategory.Residence: // 住宅はチェックない
          break;
      }
    }
    return HomeCategory.Unknown;
  }

  /// <summary>
  /// 住宅として使用するケースの家屋の値段を返す。
  /// ※商業設備を購入する場合はGetShopPrice()
  /// </summary>
  public static int HomePrice(AreaName key, HumanData man)
  {
    // 条件を満たしていない家屋を参照しようとした場合は-2
    if (IsUnlockedHouse(man, key) != HomeCategory.Unknown) { return -2; }
    // Areas missing from the table are priced at 10000000, the None default.
    int price = getAreaInfo(key).Price;
    // 開拓済み住宅のケア処理
    if (man != null) {
      // The discount applies only when the human's Company matches the group tied to the discount
      // type: Farm to Farmer, Knight to Knight, Magic to Gunner. A null human pays the full price.
      AreaType discountType = GetDiscountType(key);
      if (discountType != AreaType.None) {
        bool isDiscount = false;
        switch (discountType) {
          case AreaType.Farm: if (man.Company == HumanData.Group.Farmer) { isDiscount = true; } break;
          case AreaType.Knight: if (man.Company == HumanData.Group.Knight) { isDiscount = true; } break;
          case AreaType.Magic: if (man.Company == HumanData.Group.Gunner) { isDiscount = true; } break;
        }
        if (isDiscount) {
          // Integer division by ten, so 12345 becomes 1234.
          price = price / 10;
        }
      }
    }
    return price;
  }

  public static string GetAreaBGM(AreaName key)
  {
    return getAreaInfo(key).Bgm;
  }

  public static string GetAreaNightBGM(AreaName key)
  {
    return getAreaInfo(key).BgmNight;
  }

  /// <summary>
  /// Held here for other code to set and read; nothing in this class reads it.
  /// </summary>
  static string eventBGM = null;

  public static string EventBGM
  {
    get { return eventBGM; }
    set { eventBGM = value; }
  }

  public static string GetDungeonLicenseText(AreaName area)
  {
    var mData = Master.GetDungeonRecord(area);
    return mData == null ? null : mData.LicenseText;
  }

  /// <summary>
  /// A null mob gets false, and an NPC is refused any area in IsCanNotEnterNPCArea before any other
  /// check. Dungeons then need a human passing IsCanDungeon and an active master record. The PvP
  /// area needs the player while a PvP event is running. Any other area passes.
  /// </summary>
  public static bool TestDungeonLicense(AnimalData mob, AreaName area, bool testReserve, bool skipPremium = false)
  {
    if (mob != null) {
      if (!mob.IsPlayer && IsCanNotEnterNPCArea(area)) { return false; }
      if (IsDungeon(area)) {
        var man = mob.GetHuman;
        if (man != null && man.IsCanDungeon) {
          var mData = Master.GetDungeonRecord(area);
          if (mData != null && mData.IsActiveDate) {
            // The premium-only challenge dungeons need PremiumData.IsPremium unless skipPremium is
            // set.
            if (!skipPremium && IsPremiumArea(area) && !PremiumData.IsPremium) return false;
            // With testReserve set, a human holding a schedule reservation for this area is
            // refused.
            if (testReserve && GameSystem.Instance.ScheduleManager.TestReserve(man, area)) { return false; }
            DungeonLicense license = mData.License;
            // These licences admit only the player, and they are checked before the rank overrides
            // below.
            if (license == DungeonLicense.PlayerOnly || license == DungeonLicense.Invittes) { return mob.IsPlayer; }
            // Dragon slayers, kings and wearers of the Royal costume licence pass every remaining
            // licence. The one exception is that NPCs among them are kept out of DragonSlayer
            // dungeons.
            if (man.IsDragonSlayer || man.IsKing || man.IsCostumeLicence(HumanData.Group.Royal)) {
              return license != DungeonLicense.DragonSlayer || man.IsPlayer; // NPCは例外
            }
            // For everyone else, a licence value without a case here, such as DragonSlayer, ends
            // in false. Each case passes either through adult status plus group history or through
            // a costume licence, and the costume route needs no adulthood.
            switch (license) {
              case DungeonLicense.All: return true;
              case DungeonLicense.Adult:
              case DungeonLicense.AdultNotTraveler:
                // Adult admits any adult, and AdultNotTraveler also requires that the human is not
                // a traveler. For example, an adult traveler passes Adult but fails
                // AdultNotTraveler unless one of the listed costume licences applies.
                if (man.IsAdult && (license == DungeonLicense.Adult || !man.IsTraveler)) { return true; }
                if (man.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner, HumanData.Group.Farmer, HumanData.Group.Temple, HumanData.Group.People)) { return true; }
                break;
              case DungeonLicense.Fighter:
                if (man.IsAdult && (man.IsRoyal || man.IsKnightOld || man.IsStrikerOld || man.IsGunnerOld)) { return true; }
                if (man.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner)) { return true; }
                break;
              case DungeonLicense.Knight:
                if (man.IsAdult && man.IsKnightOld) { return true; }
                if (man.IsCostumeLicence(HumanData.Group.Knight)) { return true; }
                break;
              case DungeonLicense.Striker:
                if (man.IsAdult && man.IsStrikerOld) { return true; }
                if (man.IsCostumeLicence(HumanData.Group.Striker)) { return true; }
                break;
              case DungeonLicense.Gunner:
                if (man.IsAdult && man.IsGunnerOld) { return true; }
                if (man.IsCostumeLicence(HumanData.Group.Gunner)) { return true; }
                break;
            }
          }
        }
      }
      else if (IsPvpArea(area)) {
        // NPCs never enter the PvP area. The player may enter only while the current limited event
        // is a PvP event within its holding period.
        if (mob.IsPlayer) {
          var ev = Master.GetLimitedEventRecord();
          if (ev != null && ev.IsPvp) { return ev.IsHoldingPeriod; }
        }
      }
      else {
        // Reaching this branch always yields true, because NPCs barred from such areas already
        // returned false at the top.
        if (!IsCanNotEnterNPCArea(area) || mob.IsPlayer)
          return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Lists the areas a mob may be sent to at random. It takes every table row except farms for
  /// humans, entrances, bazaars, cow sheds, NPC-barred areas, any area with a home keyword, second
  /// floors, and dungeons the mob may not enter now with reservations checked. A null mob gets
  /// null.
  /// </summary>
  public static AreaName[] FreeRandomAreas(AnimalData mob)
  {
    if (mob != null) {
      List<AreaName> randoms = new List<AreaName>();
      foreach (var area in allAreaInfo.Values) {
        AreaName key = area.Area;
        AreaType type = GetAreaType(key);
        if (mob.IsHuman && type == AreaType.Farm) { continue; }
        switch (type) {
          case AreaType.Entrance: case AreaType.Bazaar: continue;
        }
        if (type != AreaType.CowShed &&
            !IsCanNotEnterNPCArea(key) &&
            GetHomeKeyword(key) == HomeCategory.Unknown &&
            !IsHome2FArea(key) &&
            TestDungeonLicense(mob, key, true))
        {
          randoms.Add(key);
        }
      }
      return randoms.ToArray();
    }
    return null;
  }
  /// <summary>
  /// 人の交通データを反映した出現地点を返す
  /// </summary>
  /// <returns>出現可能な地点のAreaName。エラーはAreaName.unknown</returns>
  public static AreaName LotteryRandomArea(AreaName[] areas)
  {
    // Each area's weight comes from 50 minus its traffic, passed to UnityUtility.Range along with
    // 1 and 50; for example, traffic 10 gives 40 before that call. UnityUtility.Lottery then picks
    // an index from those weights. A null or empty input returns unknown.
    if (areas != null && areas.Length > 0) {
      int[] sums = new int[areas.Length];
      for (int loop = 0; loop < areas.Length; ++loop) {
        AreaName area = areas[loop];
        sums[loop] = UnityUtility.Range(1, 50, 50 - WorldData.GetAreaTraffic(area));
      }
      return areas[UnityUtility.Lottery(sums)];
    }
    return AreaName.unknown;
  }

  /// <summary>
  /// Knights, gunners and strikers draw from their own dungeon category, checked in that order;
  /// everyone else draws from all Dungeon-type areas. man must be non-null. Candidates failing the
  /// licence check with reservations are dropped, and unknown comes back when none remain.
  /// </summary>
  public static AreaName ChoiceRandomDungeon(HumanData man)
  {
    List<AreaName> randoms;
    // Each source is copied into a new list so that RemoveAll leaves the master data untouched;
    // DungeonAreas already builds a new list per call.
    if (man.IsKnight) { randoms = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.NorthForest)); }
    else if (man.IsGunner) { randoms = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.OldCity)); }
    else if (man.IsStriker) { randoms = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.Mountain)); }
    else { randoms = DungeonAreas; }
    if (randoms != null && randoms.Count > 0) {
      randoms.RemoveAll(d => !TestDungeonLicense(man, d, true));
      if (randoms.Count > 0) {
        return randoms[UnityUtility.RangeRandom(0, randoms.Count)];
      }
    }
    return AreaName.unknown;
  }

  public static MapType GetMapType(AreaName area)
  {
    return getAreaInfo(area).Map;
  }

  public static float GetMapPositionX(AreaName area)
  {
    return getAreaInfo(area).MapX;
  }

  public static float GetMapPositionY(AreaName area)
  {
    return getAreaInfo(area).MapY;
  }

  public static float GetAutoMovePositionX(AreaName area)
  {
    return getAreaInfo(area).AutoMoveX;
  }

  public static float GetAutoMovePositionY(AreaName area)
  {
    return getAreaInfo(area).AutoMoveY;
  }

  /// <summary>
  /// Zero marks the cache as empty, so a table price of 0 is looked up again on every read.
  /// </summary>
  static int cacheFountainPrice = 0;

  public static int GetFoutainPrice
  {
    get
    {
      if (cacheFountainPrice == 0) {
        // Passing a null human gives the base price of that one fountain area, with no discount
        // and no lock.
        cacheFountainPrice = HomePrice(AreaName.area_fountain_1_1_1, null);
      }
      return cacheFountainPrice;
    }
  }

  /// <summary>
  /// イベントシーン中のカメラ挙動。FB上で定義する。
  /// </summary>
  /// <param name="key"></param>
  /// <returns></returns>
  public static int GetEventCameraType(AreaName key)
  {
    // Returns the stored value, already multiplied by three at load; it is 0 when the column or
    // the area is missing.
    return getAreaInfo(key).CameraType;
  }

  public static float GetColliderRadius(AreaName area)
  {
    // Defaults to 2 when the area or its collider_r column is missing.
    return getAreaInfo(area).ColliderR;
  }

  // エリア（入口・店舗・ファーム）の入り口となるエリアを返す
  public static AreaName GetAreaLinkEntrance(AreaName areaName)
  {
    // Returns the first adjoining area of type Entrance in LinkAreaData's order. It returns
    // unknown when there is no such neighbour or no adjoin data.
    AreaName[] adjoins = LinkAreaData.GetAdjoin(areaName);
    if (adjoins != null) {
      foreach (var adjoinArea in adjoins) {
        if (IsEntranceArea(adjoinArea)) {
          return adjoinArea;
        }
      }
    }
    return AreaName.unknown;
  }

  // 入口エリアの反対側のエリアを(自宅は除く)
  public static AreaName GetEntranceAreaExit(AreaName areaName)
  {
    // Only entrance areas qualify, and the result is the first neighbour whose map type is not
    // MyHome.
    if (IsEntranceArea(areaName)) {
      AreaName[] adjoins = LinkAreaData.GetAdjoin(areaName);
      if (adjoins != null) {
        foreach (var adjoinArea in adjoins) {
          if (!IsHomeArea(adjoinArea)) {
            return adjoinArea;
          }
        }
      }
    }
    return AreaName.unknown;
  }

  public static bool IsEntranceArea(AreaName areaName)
  {
    return GetAreaType(areaName) == AreaType.Entrance;
  }

  public static bool IsHome2FArea(AreaName areaName)
  {
    switch (GetAreaType(areaName)) {
      case AreaType.Home2F:
      case AreaType.Striker2F:
        return true;
    }
    return false;
  }

  /// <summary>
  /// Uses the map type, so an area counts as a home here through its map_type column, independent
  /// of AreaType.Home.
  /// </summary>
  public static bool IsHomeArea(AreaName areaName)
  {
    return GetMapType(areaName) == MapType.MyHome;
  }

  public static bool IsPublicSpaceArea(AreaName areaName)
  {
    return GetAreaType(areaName) == AreaType.PublicSpace;
  }

  public static bool IsPvpArea(AreaName area)
  {
    if (AreaName.area_pvp_arena == area) {
      return true;
    }
    return false;
  }

  public static bool IsPremiumArea(AreaName area)
  {
    switch (area) {
      case AreaName.dungeon_challenge1:
      case AreaName.dungeon_challenge2:
      case AreaName.dungeon_challenge3:
      case AreaName.dungeon_challenge4:
        return true;
    }
    return false;
  }

  public static bool IsFomosArea(AreaName area)
  {
    if (area == AreaName.area_fomos) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Covers the PvP arena, every Reserved-type area and the fomos area. The cached flag arrays and
  /// FreeRandomAreas leave these out.
  /// </summary>
  public static bool IsCanNotEnterNPCArea(AreaName area)
  {
    if (IsPvpArea(area) || GetAreaType(area) == AreaType.Reserved || IsFomosArea(area)) { return true; }
    return false;
  }

  /// <summary>
  /// readonly fixes only the array reference, not its contents. The twelve entries are distinct, so
  /// removing one occurrence in FreeImuHomes takes an area out entirely.
  /// </summary>
  public static readonly AreaName[] ImuHomes = new AreaName[]
  {
    AreaName.area_kinghome, AreaName.area_garden_c, AreaName.area_garden_p, AreaName.area_tavern1,
    AreaName.area_stable, AreaName.area_orchard, AreaName.area_classroom, AreaName.area_reference,
    AreaName.area_marketstreet, AreaName.area_castlestreet, AreaName.area_river_m, AreaName.area_workshop_s,
  };

  public static bool IsImuHome(AreaName area)
  {
    var hs = ImuHomes;
    for (int loop = 0; loop < hs.Length; ++loop) {
      if (hs[loop] == area) { return true; }
    }
    return false;
  }

  /// <summary>
  /// Builds a fresh copy on each access and removes every home that an Imu in WorldData.DictAnimals
  /// already claims as its NoraHomeArea. With no animal dictionary, all twelve homes come back.
  /// </summary>
  public static List<AreaName> FreeImuHomes
  {
    get
    {
      var homes = new List<AreaName>(ImuHomes);
      if (WorldData.DictAnimals != null) {
        foreach (var mob in WorldData.DictAnimals.Values) {
          if (mob != null && mob.IsImu && homes.Contains(mob.GetImu.NoraHomeArea)) {
            homes.Remove(mob.GetImu.NoraHomeArea);
          }
        }
      }
      return homes;
    }
  }
}
