/*
 * Caches one living resident per home area as head of household, built lazily from
 * WorldData.Companys.DictHumans. GetLeader and IsLeader call Refresh, which rebuilds only while
 * the cache is null or empty; FamilyData calls Cleanup when a family is created or moves home.
 * Heads rank family leader over partner over other residents, and within a rank the older one
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// 住居ごとに家長を生成するユーティリティ
/// </summary>
///////////////////////////////////////////////////////////////////////////////
public static class HouseLeader
{
    /// <summary>
    /// Area to head; null or empty means the next lookup rebuilds it.
    /// </summary>
    static Dictionary<AreaName, HumanData> leaders;

    public static void Cleanup()
    {
        if (leaders != null)
        {
            leaders.Clear();
            leaders = null;
        }
    }

    public static bool IsLeader(HumanData man)
    {
        if (man != null)
        {
            HumanData leader = GetLeader(man.HomeArea);
            // Compares by ManId against the head of the man's own home area.
            if (leader != null && leader.ManId == man.ManId)
            {
                return true;
            }
        }
        return false;
    }

    public static HumanData GetLeader(AreaName home)
    {
        // Disabled areas return null without building the cache.
        if (home.IsEnable())
        {
            Refresh();
            if (leaders.ContainsKey(home)) 
            {
                return leaders[home];
            }
        }	
        return null;
    }

    static bool testLeader(HumanData hd)
    {
        // True when the human's family names it in the Leader slot.
        if (hd != null && hd.Familys.Leader == hd.ManId)
        {
            return true;
        }
        return false;
    }
    static bool testSubLeader(HumanData hd)
    {
        if (hd != null && hd.Familys.Husband == hd.ManId)
        {
            return true;
        }
        return false;
    }
    public static void Refresh()
    {
        // 作成済みならそのまま使う
        if (leaders != null && leaders.Count > 0) return;
		// Areas without qualifying residents get no entry; if none qualify, the map stays empty
		// and every later lookup rebuilds it.
		Dictionary<AreaName, List<HumanData>> dic = new Dictionary<AreaName, List<HumanData>>();

        // 生きている人物を住居ごとに集める
		foreach (HumanData hd in WorldData.Companys.DictHumans.Values) 
		{
			if (hd.IsLiving && !hd.IsEnemyPvP)
			{
				AreaName home = hd.HomeArea;
				if (home.IsEnable())
				{
					List<HumanData> housers;
					if (dic.ContainsKey(home))
					{
						housers = dic[home];
					}
					else
					{
						housers = new List<HumanData>();
					}
					if (housers.Count > 0)
					{
						if (housers.FindIndex(m => m.ManId == hd.ManId) >= 0)
						{	// 同一人物重複回避
							continue;
						}
					}
					
					// Each newcomer is compared only with the current front and goes ahead of it
					// when it ranks higher, so index 0 ends as the top resident; ties keep the
					// existing front.
					bool mae = false;		// リストの先頭に入れる
					if (housers.Count > 0)
					{	// 家主確定済み

						HumanData h = housers[0];
						// 確定人物が家長
						if (testLeader(hd))
						{
					        // An earlier BirthDay value means older. Example: an older plain
					        // resident is at the front, then a partner arrives and takes the
					        // front, then a leader arrives and takes it.
					        if (!testLeader(h) || hd.BirthDay.Value < h.BirthDay.Value)
					        {
						        mae = true;
					        }
						}
						// 確定人物が配偶者
						else if (testSubLeader(hd))
						{
							// 確定人物が家長か
							if (testLeader(h))
							{	// do Nothing();
							}
							// 配偶者のうち年長か（筆頭なので２人いる）
							else if (testSubLeader(h))
							{
					            if (hd.BirthDay.Value < h.BirthDay.Value)
					            {
						            mae = true;
					            }
						    }
						    // Leader Partnerは確定特権、それ以外を割り込み可能にする
						    else
						    {
						    	mae = true;
						    }
						}
						// 確定人物が同居人
						else
						{
							// 当面家長であり続ける			
							if (testLeader(h) || testSubLeader(h))
							{	// do Nothing();
							}
					        else if (hd.BirthDay.Value < h.BirthDay.Value)
					        {
						        mae = true;
					        }
					    }
					}	// 家主確定済み
					
					if (mae)
					{
						housers.Insert(0, hd);		// 挿入する
					}
					else
					{
						housers.Add(hd);			// 最後に加える
					}
		            dic[home] = housers;			// 格納
		        }	// 住居情報有り
		    }	// 生存
		}	// 生存人物列挙
		
		// Replaced whole; only index 0 of each area's list is kept.
		leaders = new Dictionary<AreaName, HumanData>();
		
		// 住居ごとの筆頭を格納
		foreach (var de in dic)
		{
			List<HumanData> list = de.Value;
			if (list != null && list.Count > 0)
			{
				leaders[de.Key] = list[0];	// 筆頭を格納
			}
		}
    }	// Refresh()
}	// HouseLeader
