/*
 * Picks the weather for the current day and hour by a weighted random roll over a JSON table keyed
 * by weather zone, then day, then hour, with "*" as the fallback key at the day and hour levels.
 * The table is loaded once into a static field shared by all instances. A rolled result is kept in
 * curWeather and returned unchanged until UpdateWeather clears it and rolls again. Only that byte
 * is saved; the zone is resolved again from the player's area when needed.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class WeatherData
{

    public enum WeatherType
    {
        Unknown = 0,    // error        

        Fine,           // 晴れ時々くもり
        Clear,          // カンカン照り
        Cloudy,         // ほぼくもり
        Rain,           // 雨が降ることも
        Snow,           // 雪

        Mist,           // 霧
        Fog,            // 濃霧

        Dead,

        // 時間帯によって変わる天気辞書で使う
        ShadyForest,
        DuskyForest,
        DarkForest,
        ShadyCave,
        DuskyCave,
        DarkCave
    }
    public enum Background
    {
        Unknown,
        Fine,
        Cloudy,
        Night,
    }

    /// <summary>
    /// Loaded on first use by initialyze and shared by all instances; not serialized.
    /// </summary>
    [NonSerialized]
    static Dictionary<string, object> jsonWeather;

    /// <summary>
    /// Zone for the next roll. Unknown means it is taken from the player's area, or from
    /// NewPortArea when there is no player.
    /// </summary>
    [NonSerialized]
    private AreaData.WeatherZone tmpZone;

    private WeatherData.WeatherType curWeather;

    public WeatherData()
    {
        initialyze();

        curWeather = WeatherType.Unknown;

        UpdateWeather(AreaData.WeatherZone.Unknown);

    }

    public WeatherData(AreaData.WeatherZone zone)
    {
        initialyze();

        curWeather = WeatherType.Unknown;

        UpdateWeather(zone);
    }

    /// <summary>
    /// ロード用importer
    /// </summary>
    protected WeatherData(bool load)
    {
        // Must read the same single byte that SaveToStream writes. The zone is reset to Unknown, so
        // CurrentWeather looks it up again from the player's area.
        curWeather = (WeatherData.WeatherType)SaveManager.ReadByte(false);

        tmpZone = AreaData.WeatherZone.Unknown;

        initialyze();
    }

    public WeatherType CurrentWeather
    {
        get
        {
            // A cached result short-circuits everything, so the random roll happens only while
            // curWeather is Unknown.
            if (this.curWeather != WeatherType.Unknown)
                return curWeather;

            // The day key is offset by one: a ValueDay of 0 looks up key "1".
            int day = WorldData.SaveData.Today.ValueDay + 1;
            GameDate.Hour hour = WorldData.SaveData.Today.ValueHour;

            if (tmpZone == AreaData.WeatherZone.Unknown)
            {
                HumanData player = WorldData.PlayerData;
                AreaName area;
                if (player != null)
                    area = player.NowArea;
                else
                    area = WorldData.NewPortArea;
                tmpZone = AreaData.GetWeatherZone(area);
            }

            var zoneKey = tmpZone;
            var dayKey = day.ToString();

            initialyze();

            // A missing zone, day or hour entry, even after the "*" fallback, yields Unknown.
            if (jsonWeather.ContainsKey(zoneKey.ToString()))
            {
                var weatherZone = (Dictionary<string, object>)jsonWeather[zoneKey.ToString()];
                if (weatherZone != null)
                {
                    if (!weatherZone.ContainsKey(dayKey))
                    {
                        dayKey = "*";
                    }
                    if (weatherZone.ContainsKey(dayKey))
                    {
                        var weatherDay = (Dictionary<string, object>)weatherZone[dayKey];
                        if (weatherDay != null)
                        {
                            var hourKey = hour.ToString();

                            if (!weatherDay.ContainsKey(hourKey))
                            {
                                //Hour=*指定分岐もOK
                                hourKey = "*";
                            }

                            if (weatherDay.ContainsKey(hourKey))
                            {
                                var weatherHour = (Dictionary<string, object>)weatherDay[hourKey];
                                if (weatherHour != null)
                                {
                                    //ランク値を減算していき、
                                    //ランダム値が0以下になったらそのランクを返す
                                    var rnd = UnityUtility.RangeRandom(0, 100);
                                    foreach (var kv in weatherHour)
                                    {
                                        rnd -= int.Parse((string)kv.Value);
                                        if (rnd <= 0)
                                        {
                                            return EnumUtility.Parse<WeatherType>(kv.Key);
                                        }
                                    }
                                    return WeatherType.Unknown;
                                }
                            }
                            return WeatherType.Unknown;
                        }
                    }
                    return WeatherType.Unknown;
                }
            }
            return WeatherType.Unknown;
        }
    }




    static void initialyze()
    {
        if (jsonWeather == null)
        {
            jsonWeather = ResourceLoad.Json("WeatherData");
        }
    }

    /// <summary>
    /// 天候の更新
    /// </summary>
    /// <param name="zone">Zone.</param>
    public bool UpdateWeather(AreaData.WeatherZone zone)
    {
        // Resetting curWeather first forces CurrentWeather to roll again for the new zone instead
        // of returning the cached value.
        this.tmpZone = zone;
        this.curWeather = WeatherType.Unknown;

        WeatherType newWeather = this.CurrentWeather;

        bool isChange = (this.curWeather != newWeather);

        this.curWeather = newWeather;
        return isChange;
    }


    #region Save & Load
    /// <summary>
    /// セーブ用exporter
    /// </summary>
    public void SaveToStream()
    {
        SaveManager.Write((byte)this.curWeather);
    }

    /// <summary>
    /// ロード用importer
    /// </summary>
    static public WeatherData LoadFromStream()
    {
        // Goes through the protected constructor, which reads the weather byte from SaveManager.
        return new WeatherData(true);
    }
    #endregion
}
