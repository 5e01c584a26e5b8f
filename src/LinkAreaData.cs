/*
 * Builds a hop-count table between areas from the LinkArea text resource and uses it to choose the
 * next area on a route. Each line "Area=Adj1,Adj2" becomes an areaRouter whose neighbours are at
 * distance 1, and Setup then keeps merging neighbouring tables until no distance improves. Adjoin
 * picks, among the neighbours closest to the target, those with the lowest traffic. It prefers one
 * whose exit or entrance tag the given animal may stay in, and otherwise draws one at random. The
 * lookups call Setup first, so the table is built once, on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LinkAreaData
{
	//------------------------------------------------------------------
	// エリアごとの連結から他エリアまでの距離を求める
	//------------------------------------------------------------------
	class areaRouter
	{
		/// <summary>
		/// Route table of one area: DicRoute maps each reachable area to its fewest hops, and
		/// listAdjoin keeps the direct neighbours in file order.
		/// </summary>
		private	AreaName					myName;
		public	Dictionary<AreaName,int>	DicRoute;
		private	AreaName[]					listAdjoin;

		/// <summary>
		/// Direct neighbours start at distance 1. A neighbour name given twice appears twice in
		/// listAdjoin but only once in DicRoute.
		/// </summary>
		public areaRouter(AreaName name, List<AreaName> adjoin)
		{	myName = name;
			DicRoute = new Dictionary<AreaName, int>();
			List<AreaName> link = new List<AreaName>();
			foreach (AreaName n in adjoin)
			{	DicRoute[n] = 1;
				link.Add(n);
			}
			listAdjoin = link.ToArray();
		}

		public AreaName Name
		{	get { return myName; }
		}
		public AreaName[] Adjoin
		{	get { return listAdjoin; }
		}

		/// <summary>
		/// Only distances above 1 are taken, and an existing entry is only ever lowered, never
		/// raised.
		/// </summary>
		public void Add(AreaName area, int dist)
		{	if (dist > 1)
			{	if (DicRoute.ContainsKey(area))
				{	if (DicRoute[area] > dist)
					{	DicRoute[area] = dist;
					}
				}
				else
				{	DicRoute[area] = dist;
				}
			}
		}

		/// <summary>
		/// Returns 0 for the area itself, the stored hop count for a known area, and -1 for an area
		/// not yet reached.
		/// </summary>
		public int Distance(AreaName area)
		{	if (myName.IsEqual(area))
			{	return 0;
			}
			if (DicRoute.ContainsKey(area))
			{	return DicRoute[area];
			}
			return -1;
		}

		/// <summary>
		/// Merges a neighbour's table into this one, one hop further, and returns how many entries
		/// it added or shortened. If the neighbour reaches C in 2 hops and this area has no entry
		/// for C, or has 4, C becomes 3; an existing 3 or less is kept.
		/// </summary>
		public int Appends(Dictionary<AreaName,int>	link)
		{	int num = 0;
			foreach(KeyValuePair<AreaName,int> ent in link)
			{	AreaName n = ent.Key;
				if (!n.IsEqual(myName))
				{	int d = ent.Value;
					if (d >= 0)
					{	int dist = Distance(n);
						++d;
						if (dist >= 0 && dist <= d)
						{	continue;
						}
						DicRoute[n] = d;
						++num;
					}
				}
			}
			return num;
		}
	}
	private static Dictionary<AreaName,areaRouter>			dicDistance		= null;	// ユニークなずっと保持するするルート

	/// <summary>
	/// GetExitArea treats an adjacent area with traffic below this value as free.
	/// </summary>
	private static readonly int	countFree	= 10;
	public	static readonly int	CountEscape	= 3;	// なんかに襲われたら一時退避するエリアの数

	//----------------------------------------------
	// セットアップ
	//----------------------------------------------
	public static void Setup()
	{	if (dicDistance == null)
		{	dicDistance = new Dictionary<AreaName,areaRouter>();
			string[]	lines = ResourceLoad.Textlines("LinkArea");
			if(lines != null)
			{	foreach (string src in lines)
				{	if (src.Length <= 0)
					{	continue;
					}
					// Lines without exactly one '=' are skipped.
					string[] sp = src.Split('=');
					if (sp == null || sp.Length != 2)
					{	continue;
					}
					string[] links = sp[1].Split(',');
					if (links == null)
					{	continue;
					}
					List<AreaName>	list = new List<AreaName>();
					foreach(string n in links)
					{	list.Add(EnumUtility.Parse<AreaName>(n));
					}
					AreaName name = EnumUtility.Parse<AreaName>(sp[0]);
					dicDistance[name] = new areaRouter(name, list);
				}
				// Repeats full passes until a pass changes nothing. Because entries only appear or
				// shrink, this ends once every reachable area holds its fewest hops.
				bool	bAppends = true;
				while(bAppends)
				{	bAppends = false;
					// 「近い奴」からマージしていく
					foreach (areaRouter src in dicDistance.Values)
					{	foreach(AreaName n in src.Adjoin)
						{	if (0 < src.Appends(dicDistance[n].DicRoute))
							{	bAppends = true;
							}
							// Merging in both directions lets the neighbour learn routes through
							// this area as well, so every listed link is used both ways.
							if (0 < dicDistance[n].Appends(src.DicRoute))
							{	bAppends = true;
							}
						}
					}
				}
			}
		}
	}

	//----------------------------------------------
	// エリア間距離を取得
	//----------------------------------------------
	private static int getDistance(AreaName beg, AreaName end)
	{	Setup();
		// Returns -1 when the start area is missing from the table or the two areas are not
		// connected.
		if (dicDistance != null && dicDistance.ContainsKey(beg))
		{	int dist = dicDistance[beg].Distance(end);
			if (dist >= 0)
			{	return dist;
			}
		}
		return -1;
	}

	//----------------------------------------------
	// 隣接エリアのリストを取得
	//----------------------------------------------
	public static AreaName[] GetAdjoin(AreaName area)
	{	Setup();
		// An area with no line in LinkArea makes the lookup throw, and the catch turns that into
		// null. The array returned is the router's own.
		try
		{	areaRouter rt = dicDistance[area];
			return rt.Adjoin;
		}
		catch (System.Exception)
		{
		}
		return null;
	}

	//----------------------------------------------
	// 目的エリアへ向かう隣接エリアを取得
	//----------------------------------------------
	// from	: 開始エリア
	// to	: 目的エリア
	//----------------------------------------------
	public static AreaName Adjoin(AreaName from, AreaName to, Animal vo=null)
	{
		// An unknown target, or a target equal to from, falls through to AreaName.unknown.
		if (to.IsUnknown())
		{	// まだ判明していないエリアを
		}
		else
		{	if (!from.IsEqual(to))
			{	AreaName[]	adjoinList = GetAdjoin(from);
				if (adjoinList == null)
				{	return AreaName.unknown;
				}
				// Collects every neighbour tied for the smallest known distance to the target.
				// Neighbours A at 2, B at 1 and C at 1 give [B, C], and neighbours that cannot
				// reach the target are ignored.
				int			distMin = 99999;
				List<AreaName>	listRet = new List<AreaName>();
				foreach(var adj in adjoinList)
				{	int dist = dicDistance[adj].Distance(to);
					if (dist >= 0)
					{	if (listRet.Count > 0)
						{	if (distMin < dist)
							{	continue;
							}
							if (distMin > dist)
							{	listRet = new List<AreaName>();
							}
						}
						distMin = dist;
						listRet.Add(adj);
					}
				}
				if (listRet.Count > 0)
				{	int num = listRet.Count;
					if (num > 1)
					{	listRet.Sort((AreaName x, AreaName y) => {
							return WorldData.GetAreaTraffic(x) - WorldData.GetAreaTraffic(y);
						} );

						// トラフィックが同じ数値のエリアまでを残す感じ
						int traffic = WorldData.GetAreaTraffic(listRet[0]);
						num = 1;
						while (num < listRet.Count)
						{	if (traffic < WorldData.GetAreaTraffic(listRet[num]))
							{	break;	// このトラフィックより先は無し
							}
							++num;
						}
					}
					// When an animal is given, the first candidate whose exit tag it may stay in
					// wins, and failing that, the first whose entrance tag it may stay in.
					if (vo != null)
					{	// 離脱のため出口可能なエリアがあれば優先
						for (int i=0; i < num; i++)
						{	WorldData.Tag tag = WorldData.ExitAreaToTag(from, listRet[i]);
							if (vo.IsStayZoneTag(tag))
							{	return listRet[i];	// 可能
							}
						}
						// 出口がなければ入り口を選択して戻れるかを確かめる
						for (int i=0; i < num; i++)
						{	WorldData.Tag tag = WorldData.EntranceAreaToTag(from, listRet[i]);
							if (vo.IsStayZoneTag(tag))
							{	return listRet[i];	// 可能
							}
						}
					}
					// ランダムに処理
					AreaName selected = listRet[UnityUtility.RangeRandom(0, num)];
					return selected;
				}
			}
		}
		return AreaName.unknown;
	}

	//----------------------------------------------
	// 最近接な出口を取得する
	//----------------------------------------------
	public static AreaName GetExitArea(AreaName area)
	{
		// Returns the first neighbour in file order whose traffic is below countFree, or the first
		// neighbour when none is. Returns unknown when the area has no entry.
		AreaName[]	adjoinList = GetAdjoin(area);
		if (adjoinList != null)
		{	foreach (var adj in adjoinList)
			{	int traffic = WorldData.GetAreaTraffic(adj);
				if (traffic < countFree)
				{	return adj;
				}
			}
			// トラフィック必要量が無ければ底辺のエリアのうち一つを返す
			return adjoinList[0];
		}
		return AreaName.unknown;
	}
}
