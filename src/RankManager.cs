/*
 * Keeps two rankings of people, each a map from rank number to ManID: the current one and a
 * pending next one. Readers such as Member, Leader and NextChief walk a rank-sorted HumanData list
 * that is built on demand and cached. Every change to either map must null or rebuild its cache.
 * SwapRanker builds the next ranking from the current one plus outside candidates. SetupNewYear
 * then makes that ranking current, assigns jobs and homes to the ranked, and turns the rest of the
 * team into ordinary people; both maps are written and read in a fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RankManager
{
	// Bのランキング順位。格納数の上限もRank格納数の上限と同じ
	Dictionary<int, ManID> dicData;

	// 交代後のランキング
	Dictionary<int, ManID> nextData;

	/// <summary>キャッシュ：順位別の人</summary>
	[NonSerialized]
	List<HumanData> cacheMembers;
	/// <summary>キャッシュ：交代後の順位別の人</summary>
	[NonSerialized]
	List<HumanData> cacheNextMembers;

	/// <summary>
	/// nextData stays null until SwapRanker or LoadFromStream fills it, and the caches are not
	/// serialized, so they are rebuilt lazily from the maps after loading.
	/// </summary>
	public	RankManager( )
	{
		dicData = new Dictionary<int, ManID>();
		cacheMembers = null;
	}
	/// <summary>
	/// Turns a rank map into a list ordered by ascending rank, so gaps in the rank numbers close
	/// up: ranks {0,2,5} become list positions 0,1,2. Entries whose ManID or Data is null are
	/// dropped. A null map gives an empty list, never null.
	/// </summary>
	List<HumanData> dic2listRank( Dictionary<int, ManID> dic )
	{
		List<HumanData> list = new List<HumanData>();
		if (dic != null)
		{
			List<int> keys = new List<int>(dic.Keys);
			keys.Sort(	delegate(int x, int y) {
				return x - y;
			});
			for (int i = 0 ; i < keys.Count ; i ++)
			{
				int r = keys[i];
				if (dic.ContainsKey(r))
				{
					ManID id = dic[r];
					if (id != null && id.Data != null)
					{
						list.Add(id.Data);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns a copy of the cache, so callers cannot change it, and returns null instead of an
	/// empty list.
	/// </summary>
	public	List<HumanData> AllMembers
	{
		get
		{
			if (cacheMembers == null)
			{
				cacheMembers = dic2listRank(dicData);
			}
			if (cacheMembers != null && cacheMembers.Count > 0)
			{
				return new List<HumanData>(cacheMembers);
			}
			return null;
		}
	}

	void remakeNextMemberCache()
	{
		cacheNextMembers = dic2listRank( nextData );
	}
	/// <summary>
	/// Unlike AllMembers, this returns the cached list itself, and an empty list rather than null
	/// when there is no next ranking.
	/// </summary>
	public	List<HumanData> NextMembers
	{
		get
		{
			if (cacheNextMembers == null)
			{
				remakeNextMemberCache();
			}
			return cacheNextMembers;
		}
	}

	/// <summary>
	/// Counts only living members, so need=2 gives the second living person in rank order, skipping
	/// the dead. Any need of 1 or less gives the first living member, and null comes back when
	/// fewer than need are alive.
	/// </summary>
	public	HumanData Member( int need )
	{
		if (cacheMembers == null)
		{
			cacheMembers = dic2listRank( dicData );
		}
		if (cacheMembers != null && cacheMembers.Count > 0)
		{
			int rankmax = cacheMembers.Count;
			for (int i = 0 ; i < rankmax ; i ++)
			{
				HumanData hd = cacheMembers[i];
				if (hd != null && hd.IsLiving)
				{
					if (--need <= 0)
					{
						return hd;
					}
				}
			}
		}
		return null;
	}

	public	HumanData Leader
	{
		get
		{
			return Member( 1 );
		}
	}
	/// <summary>
	/// Returns the highest-ranked living member who is not in critical condition and, unless
	/// allowHaveBaby is set, not having a baby.
	/// </summary>
	public	HumanData EventLifeLeader( ScheduleSystem.EventLabel curEvt, bool allowHaveBaby = false )
	{
		if (cacheMembers == null)
		{
			cacheMembers = dic2listRank( dicData );
		}
		if (cacheMembers != null && cacheMembers.Count > 0)
		{
			int rankmax = cacheMembers.Count;
			for (int i = 0 ; i < rankmax ; i ++)
			{
				HumanData hd = cacheMembers[i];
				if (hd != null && hd.IsLiving && (hd.IsCriticalCondition == false))
				{
					if ((hd.IsHaveBaby == false) || allowHaveBaby)
					{
						// During the farmer festival, a member who is the top Ena entry of their
						// own sex is skipped, and the search goes on down the ranking.
						if (curEvt == ScheduleSystem.EventLabel.FarmerFestival)
						{
							EnaConData.EnaInfo ena = null;
							if (hd.IsMale)
							{
								// 旦那が生き残りの収穫祭モード
								ena = WorldData.SaveData.TopEnaMemberMale;
							}
							else if (hd.IsFemale)
							{
								// 妻が生き残りの収穫祭モード
								ena = WorldData.SaveData.TopEnaMemberFemale;
							}
							if (ena != null && ena.Human != null && ena.Human.ManId == hd.ManId)
							{
								continue;
							}
						}
						return hd;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Only the first limit ranks are searched, and limit is clamped to the list size. Chairpersons
	/// and anyone TestPresident accepts are passed over.
	/// </summary>
	public	HumanData DietMember( int limit )
	{
		if (cacheMembers == null)
		{
			cacheMembers = dic2listRank( dicData );
		}
		if (cacheMembers != null && cacheMembers.Count > 0)
		{
			int rankmax = cacheMembers.Count;
			if (rankmax < limit)
			{
				limit = rankmax;
			}
			for (int i = 0 ; i < limit ; i ++)
			{
				HumanData hd = cacheMembers[i];
				if (hd != null && hd.IsLiving)
				{
					// 家を失いたくない男
					if (hd.CurrentJob == JobTitle.Index.Chairperson)
					{
						continue;
					}
					if (WorldData.Companys.Leaders.TestPresident( hd ))
					{
						continue;
					}
					return hd;
				}
			}
		}
		return null;
	}

	/// <summary>殺人ランクのデータからを削除する</summary>
	public	void	Kill( HumanData man )
	{
		if (man != null)
		{
			// Each loop stops right after its Remove, so the dictionary is never enumerated again
			// after it changes. Only the first entry with a matching ManId is removed from each
			// map.
			foreach (KeyValuePair<int, ManID> pair in dicData)
			{
				if (pair.Value.Who == man.ManId)
				{
					dicData.Remove(pair.Key);
					cacheMembers = null;
					break;
				}
			}
			if (nextData != null)
			{
				foreach (KeyValuePair<int, ManID> pair in nextData)
				{
					if (pair.Value.Who == man.ManId)
					{
						nextData.Remove(pair.Key);
						cacheNextMembers = null;
						return;
					}
				}
			}
		}
	}
	/// <summary>殺人ランクのデータへ追加する</summary>
	public	int	Add( HumanData man, int limit )
	{
		// Picks a key one past both the entry count and the highest key, so it never overwrites a
		// rank: keys {0,1,5} give count 3, then key 5 raises it to 6. Returns that rank, or -1
		// once it reaches limit.
		int count = dicData.Count;
		if (count > 0)
		{
			foreach (int key in dicData.Keys)
			{
				if (key >= count)
				{
					count = key + 1;
				}
			}
		}
		if (count < limit)
		{
			dicData[count] = new ManID( man );
			cacheMembers = null;
			return count;
		}
		return -1;
	}

	/// <summary>順位入れ替え検査する</summary>
	bool testEnableRanker( HumanData hd, bool curGun, bool curFarm)
	{
		// Living, non-king, non-PvP people qualify. Royal and People always count; Gunner and
		// Farmer count only when their flag is set; any other group is rejected.
		if (hd != null && hd.IsLiving && hd.IsKing == false && hd.IsEnemyPvP == false)
		{
			switch (hd.Company)
			{
			case HumanData.Group.Gunner:	return curGun;
			case HumanData.Group.Royal:
			case HumanData.Group.People:	return true;
			case HumanData.Group.Farmer:	return curFarm;
			}
		}
		return false;
	}

	public	void	SetupNewYear( HumanData.Group team )
	{
		List<HumanData> allTeamMan = new List<HumanData>();

		// For the Farmer team, the worker flag is cleared on every non-PvP human, not only on
		// farmers.
		foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
		{
			if (hd.IsEnemyPvP)
			{
				continue;
			}
			if (hd.Company == team)
			{
				allTeamMan.Add(hd);
			}
			if (team == HumanData.Group.Farmer)
			{
				hd.ClearWorkerFlag();
			}
		}

		if (team == HumanData.Group.Gunner)
		{
			// ハンターチームの入れ替え
			HumanData gunner1 = WorldData.Companys.Gunners.NextChief();
			if (gunner1 != null)
			{
				// domain stays 0 both when the chief is not found and when he already holds rank
				// 0, and in both cases nextData is left as it is.
				int domain = 0;
				foreach (KeyValuePair<int, ManID> pair in nextData)
				{
					if (pair.Value.Who == gunner1.ManId)
					{
						domain = pair.Key;
						break;
					}
				}
				if (domain != 0)
				{
					// Shifts ranks 0..domain-1 up by one, so the chief's old slot is overwritten
					// and rank 0 is freed: {0:A,1:B,2:C} with C as chief becomes {0:C,1:A,2:B}. A
					// rank below an empty slot is deleted rather than copied.
					if (nextData.ContainsKey(0))
					{
						// 0位の上書きは避ける
						for (int count = domain ; count > 0 ; count --)
						{
							if (nextData.ContainsKey(count-1))
							{
								nextData[count] = nextData[count-1];
							}
							else if (nextData.ContainsKey(count))
							{
								nextData.Remove(count);
							}
						}
						nextData.Remove(0);
					}
					else
					{
						nextData.Remove(domain);
					}
					nextData[0] = new ManID( gunner1 );
					remakeNextMemberCache();
				}
			}
		}

		// ランキングの入れ替え
		if (nextData != null)
		{
			// The next ranking replaces the current one together with its cache, so the readers
			// above see it right away.
			dicData = nextData;
			cacheMembers = cacheNextMembers;
		}
		// When the next ranking is kept in a cup year, dicData and nextData are the same
		// dictionary object from here on.
		if (team == HumanData.Group.Gunner && WorldData.SaveData.Today.IsDDCupYear)
		{
			// ギルド大会の年は次回ランキングを残す
		}
		else
		{
			nextData = null;
			cacheNextMembers = null;
		}

		// ランキング入れ替わり操作
		if (dicData != null && dicData.Count > 0)
		{
			List<int> rankDels = new List<int>();
			List<int> keys = new List<int>(dicData.Keys);
			keys.Sort(	delegate(int x, int y) {
				return x - y;
			});
			int newCount = 0;
			// newCount renumbers the eligible rankers 0,1,2… in rank order, skipping ineligible
			// ones. The dictionary keys themselves are not renumbered, so ranks can keep gaps.
			foreach (int i in keys)
			{
				HumanData hd = dicData[i].Data;
				if (testEnableRanker( hd, true, true ))
				{
					switch (team)
					{
					case HumanData.Group.Gunner:
						hd.ChangeToGunner( newCount++ );
						allTeamMan.Remove(hd);
						houseMove( hd );
						break;
					case HumanData.Group.Farmer:
						hd.ChangeToFarmer( newCount++ );
						allTeamMan.Remove(hd);
						houseMove( hd );
						break;
					}
					// Removing by ManId also covers teams other than Gunner and Farmer, whose
					// rankers get no job change but still stay out of the demotion pass below.
					allTeamMan.RemoveAll(r=>(r.ManId == hd.ManId) );
				}
				else
				{
					// 退役したら順位から push out
					rankDels.Add(i);
				}
			}
			keys.Clear();
			keys = null;
			// ここでpush outしておく
			foreach (int index in rankDels)
			{
				dicData.Remove(index);
				cacheMembers = null;
			}
		}
		// Everyone left in allTeamMan belongs to the team but holds no valid rank, and is demoted
		// whether or not they can move.
		if (allTeamMan.Count > 0)
		{
			// ランキング外の全員を一般人にする
			foreach (HumanData hd in allTeamMan)
			{
				hd.ChangeToPeople(false);

				if (testSpecialHouse( hd ))
				{
					// 先客が居る家同士の入れ替え
					continue;
				}

				if (testRankerFamily( hd, team ))
				{
					continue;
				}

				AreaName areaName = WorldData.FreeHouse;
				if (areaName.IsEnable())
				{
					// 自由が丘住民から
					AreaName oldArea = hd.HomeArea;
					// A gunner leaving the gunner leader home for a different free house is moved
					// without being charged.
					if (team == HumanData.Group.Gunner && oldArea.IsEqual(AreaData.GunnerLeaderHomes) && !areaName.IsEqual(AreaData.GunnerLeaderHomes))
					{
					}
					else
					{
						int price = AreaData.HomePrice( areaName, hd );
						if (price > 0)
						{
							// A person who cannot pay, or the player when the price is positive,
							// keeps the current home.
							if (hd.Money < price)
							{
								continue;
							}
							else if (hd.IsPlayer)
							{
								continue;
							}
							hd.AddMoney( -price );
						}
					}
					hd.ChangeNewHouse( areaName, false, false );
				}
			}
		}

		// Leader is read after the maps were swapped, so it is the new top gunner.
		if (team == HumanData.Group.Gunner)
		{
			// 新しいリーダが離反の家を占拠してた場合にハンター家の建て直し予約
			HumanData supera = Leader;
			
			AreaName to = AreaData.GunnerLeaderHomes;
			List<HumanData> relocs = new List<HumanData>();
			foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
			{
				if (WorldData.Companys.TestLeaderHouseExitFamily(hd, supera, to))
				{
					relocs.Add(hd);
				}
			}
			WorldData.Companys.ExpelLeaderHouse( relocs, to );
			relocs = null;
		}
	}

	/// <summary>非文明的な先客が居る家か</summary>
	bool	testSpecialHouse( HumanData target )
	{
		// Only married people can qualify. A Residence home always counts, a Striker home counts
		// only with a Striker husband, and the three unique homes count only when the king, knight
		// leader or gunner leader respectively is involved.
		HumanData husband = target.GetHusband;
		if (husband != null)
		{
			switch (AreaData.GetHomeKeyword( target.HomeArea ))
			{
			case AreaData.HomeCategory.Striker:
				if (husband.Company == HumanData.Group.Striker)
				{
					return true;
				}
				break;
			case AreaData.HomeCategory.Residence:
				return true;
			case AreaData.HomeCategory.Unique:
				{
					// 専用の特殊な家で配偶があり配偶が王や騎士団長の場合
					if (target.HomeArea == AreaData.KingHomes)
					{
						if (target.IsKing || husband.IsKing)
						{
							return true;
						}
					}
					else if (target.HomeArea == AreaData.KnightLeaderHomes)
					{
						if (WorldData.Companys.Knights.Leader != null &&
							WorldData.Companys.Knights.Leader.ManId == husband.ManId)
						{
							return true;
						}
					}
					else if (target.HomeArea == AreaData.GunnerLeaderHomes)
					{
						if (WorldData.Companys.Gunners.Leader != null &&
							WorldData.Companys.Gunners.Leader.ManId == husband.ManId)
						{
							return true;
						}
					}
				}
				break;
			}
		}
		return false;
	}

	/// <summary>家族チームがいるかを確認</summary>
	bool	testRankerFamily( HumanData target, HumanData.Group team )
	{
		// For Gunner and Farmer, anyone whose home is not of that team's discount type returns
		// true and keeps the home. Only those in team-type homes go on to the family check, which
		// keeps them housed if a living family member of the team shares the home.
		switch (team)
		{
		case HumanData.Group.Gunner:
			if (AreaData.GetDiscountType(target.HomeArea) != AreaData.AreaType.Magic)
			{
				return true;
			}
			break;
		case HumanData.Group.Farmer:
			if (AreaData.GetDiscountType(target.HomeArea) != AreaData.AreaType.Farm)
			{
				return true;
			}
			break;
		}
		foreach (uint fid in target.Familys.ListFamilys)
		{
			HumanData fhd = WorldData.FindLifeHuman( fid );
			if (fhd != null)
			{
				if (target.HomeArea == fhd.HomeArea && fhd.Company == team)
				{
					return true;
				}
			}
		}
		return false;
	}

	bool	isHusbandKnightLeader( HumanData man )
	{
		HumanData hus = man.GetHusband;
		if (hus != null)
		{
			if (WorldData.Companys.Knights.Leader != null &&
				WorldData.Companys.Knights.Leader.ManId == hus.ManId)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Kings and their wives never move. Others are sent to a home chosen by their team and rank,
	/// and they pay its price when it is positive.
	/// </summary>
	void	houseMove( HumanData man )
	{
		if (man.IsKing)
		{
			// ONLY KING
			return;
		}
		HumanData husb = man.GetHusband;
		if (husb != null && husb.IsKing)
		{
			// ONLY KING FAMILY
			return;
		}

		// 移動先リスト
		List<AreaName> homes = null;

		// 移動先確認
		AreaName leaderhome = AreaName.unknown;
		switch (man.Company)
		{
		case HumanData.Group.Gunner:
			// Rank 0 is the value set by ChangeToGunner(newCount) in SetupNewYear, so only the
			// first eligible gunner goes to the leader home.
			if (man.Rank == 0)
			{
				// リーダの家へ
				leaderhome = AreaData.GunnerLeaderHomes;
				if (man.HomeArea.IsEqual( leaderhome ))
				{
					return;
				}
			}
			else
			{
				// リーダの家に恋人を取られているとか
				if (man.HomeArea.IsEqual(AreaData.GunnerLeaderHomes))
				{
					if (testSpecialHouse( man ))
					{
						return;
					}
				}
				if (isHusbandKnightLeader( man ))
				{
					// 配偶者が騎士団長
					return;
				}
				if (AreaData.GetDiscountType(man.HomeArea) == AreaData.AreaType.Magic)
				{
					// 既に一般ハンター部屋に住んでいるので不要
					return;
				}
				homes = AreaData.GunnerHomes;
			}
			break;
		case HumanData.Group.Farmer:
			if (isHusbandKnightLeader( man ))
			{
				// 配偶者が騎士団長
				return;
			}
			if (AreaData.GetDiscountType(man.HomeArea) == AreaData.AreaType.Farm)
			{
				// 既に専門部屋に住んでいるので不要
				return;
			}
			homes = AreaData.FarmersHomes;
			break;
		default:
			return;
		}

		// This gate applies to farmers too: anyone not headed for the leader home moves only if
		// TestGunTopHouse accepts them and they are not in a special house.
		if (leaderhome.IsUnknown())
		{
			if (testSpecialHouse( man ))
			{
				// 相手の家に入り込んでいるので、諦め
				return;
			}
			else if (WorldData.Companys.Gunners.TestGunTopHouse(man))
			{
				// 自前の「ハンターさん」なら許可
			}
			else
			{
				// 他人の部屋に住んじゃっているの
				return;
			}
			// リーダ用の家以外へ
			if (homes != null)
			{
				// Only homes that TestFreeHouse accepts are candidates, and one is picked at
				// random.
				homes = homes.FindAll(WorldData.TestFreeHouse);
				if (homes != null && homes.Count > 0)
				{
					leaderhome = homes[UnityUtility.RangeRandom( 0, homes.Count )];
				}
			}
		}
		// When no candidate home exists, someone still living in the gunner leader home falls back
		// to the free house, and anyone else stays where they are.
		if (leaderhome.IsUnknown())
		{
			// 移設候補がなく、リーダの家に住んでいる場合は自由が丘へ移転
			if (man.HomeArea.IsEqual(AreaData.GunnerLeaderHomes))
			{
				leaderhome = WorldData.FreeHouse;
			}
		}
		if (leaderhome.IsEnable() && man.HomeArea.IsEqual(leaderhome)==false)
		{
			int hp = AreaData.HomePrice( leaderhome, man );
			if (hp > 0)
			{
				if (man.Money < hp)
				{
					return;
				}
				else if (man.IsPlayer)
				{
					return;
				}
				man.AddMoney( -hp );
			}
			man.ChangeNewHouse( leaderhome, AreaData.TestEnableLeaderHouse( man ), false );
		}
	}

	/// <summary>
	/// Returning true excludes hd from the next ranking. This happens when hd is already a next
	/// knight, or in the job-point sort already a next gunner, or when TestDudaStriker fails.
	/// </summary>
	bool	testNextKnight( List<ManID> nextKnights, HumanData hd, WorldData.SortType sType )
	{
		if (nextKnights != null && nextKnights.Count > 0)
		{
			if (nextKnights.FindIndex(k=>(k.Who == hd.ManId))>=0)
			{
				return true;
			}
		}
		if (sType == WorldData.SortType.JobPointYearDescendingOrder)
		{
			List<HumanData> nextGunners = WorldData.Companys.Gunners.NextMembers;
			if (nextGunners != null && nextGunners.Count > 0)
			{
				if (nextGunners.FindIndex(g=>(g.ManId == hd.ManId))>=0)
				{
					return true;
				}
			}
		}
		if (WorldData.Companys.TestDudaStriker( hd, 1 ) == false)
		{
			// ストライカーとして確定しているため不要
			return true;
		}
		return false;
	}

	public	HumanData	SwapRanker( WorldData.SortType sortType,
						int countA, int dropAcount,
						int countB, int dropBcount,
						List<ManID> listC,
						List<ManID> nextKnights )
	{
		/// <summary>ランキング格納数</summary>
		int limit = countA + countB;

		List<HumanData> listA = sortA( sortType, countA );

		List<HumanData> listB = sortB( sortType, countA, countB );

		List<HumanData> listSub = sortC( sortType, listC );

		HumanData supera = null;
		if (listB != null && listB.Count > 0)
		{
			// 1st御前候補
			supera = listB[0];
		}

		/// <summary>ゴミ箱の予定</summary>
		List<HumanData> trash = new List<HumanData>();

		// 上位A countAの次の人までを交換の予定
		for (int dore = countA - dropAcount ; dore < listA.Count ; )
		{
			trash.Add( listA[listA.Count-1] );
			listA.RemoveAt(listA.Count-1);
		}

		// 人数を補う
		for (int dore = countA ; listA.Count < dore ; )
		{
			if (listB.Count <= 0)
			{
				break;
			}

			listA.Add( listB[0] );
			listB.RemoveAt(0);
		}

		// ゴミをつぎに回す
		foreach (HumanData hd in trash)
		{
			listB.Insert(0, hd );
		}
		trash = null;

		// 下位の予備登録
		List<HumanData> listSubAdd = new List<HumanData>();
		// While listB holds more than countB - dropBcount people, its last member is dropped and
		// the top outside candidate is given a title and queued for the bottom of listB.
		for (int dore = countB - dropBcount ; dore < listB.Count ; )
		{
			if (listSub.Count <= 0)
			{
				break;
			}
			switch (sortType)
			{
			case WorldData.SortType.JobPointYearDescendingOrder:
				listSub[0].SetTitles( HumanData.Titles.Worker ); // 副ハンター
				break;
			case WorldData.SortType.ExplorePointYearDescendingOrder:
				listSub[0].SetTitles( HumanData.Titles.NextGunner ); // 次ハンター
				break;
			}
			listSubAdd.Add( listSub[0] );
			listSub.RemoveAt(0);
			listB.RemoveAt(listB.Count-1);
		}
		foreach (HumanData hd in listSubAdd)
		{
			listB.Add( hd );
		}
		listSubAdd = null;


		// 次のハンターの更新
		Dictionary<int, ManID> backup = this.dicData;
		cacheNextMembers = cacheMembers;
		// 入れ替えリストを作成
		dicData = new Dictionary<int, ManID>();
		cacheMembers = null;
		foreach (HumanData hd in listA)
		{
			if (testNextKnight( nextKnights, hd, sortType ))
			{
				continue;
			}
			Add( hd, limit );
		}
		listA = null;
		foreach (HumanData hd in listB)
		{
			if (testNextKnight( nextKnights, hd, sortType ))
			{
				continue;
			}
			Add( hd, limit );
		}
		listB = null;
		foreach (HumanData hd in listSub)
		{
			if (testNextKnight( nextKnights, hd, sortType ))
			{
				continue;
			}
			// listA and listB may also hit the limit, but only the outside candidates stop the
			// loop on the first rejection.
			if (Add( hd, limit ) < 0)
			{
				break;
			}
		}
		listSub = null;
		if (sortType == WorldData.SortType.ExplorePointYearDescendingOrder)
		{
			// cacheMembers was nulled above, so Leader is built from the new ranking, not the
			// current one.
			HumanData leader = Leader;
			if (leader != null)
			{
				leader.SetTitles(HumanData.Titles.MasterGun);
			}
		}
		nextData = dicData;
		dicData = backup;
		cacheMembers = cacheNextMembers;
		cacheNextMembers = null;
		backup = null;

		return supera;
	}

	List<HumanData> sortA( WorldData.SortType sortType, int limitA )
	{
		List<HumanData> listA = new List<HumanData>();
		foreach (KeyValuePair<int, ManID> pair in dicData)
		{
			if (pair.Key < limitA)
			{
				HumanData hd = pair.Value.Data;
				if (hd != null && hd.IsLiving)
				{
					listA.Add( hd );
				}
			}
		}
		listA = WorldData.SortHuman( sortType, listA );
		return listA;
	}
	List<HumanData> sortB( WorldData.SortType sortType, int countA, int countB )
	{
		int limitB = countA + countB;
		List<HumanData> listB = new List<HumanData>();
		foreach (KeyValuePair<int, ManID> pair in dicData)
		{
			if (countA <= pair.Key && pair.Key < limitB)
			{
				HumanData hd = pair.Value.Data;
				if (hd != null && hd.IsLiving)
				{
					listB.Add( hd );
				}
			}
		}
		listB = WorldData.SortHuman( sortType, listB );
		return listB;
	}
	List<HumanData> sortC( WorldData.SortType sortType, List<ManID> listC )
	{
		List<HumanData> listSub = new List<HumanData>();
		if (listC != null)
		{
			foreach (ManID id in listC)
			{
				if (id.Data != null && id.Data.IsLiving && testEnableRanker( id.Data, false, true ))
				{
					listSub.Add( id.Data );
				}
			}
		}
		else
		{
			foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
			{
				if (hd.IsLiving && testEnableRanker( hd, false, false ))
				{
					listSub.Add( hd );
				}
			}
		}
		listSub = WorldData.SortHuman( sortType, listSub );
		return listSub;
	}

	public	HumanData	ScanDeputy( List<HumanData> disables )
	{
		if (dicData != null && dicData.Count > 0)
		{
			Dictionary<int, ManID> target = null;
			if (WorldData.SaveData.Today.ValueDay == 29)
			{
				// 大晦日なら次ランキングを代役候補に
				target = nextData;
			}
			if (target == null)
			{
				target = dicData;
			}
			List<HumanData> list = dic2listRank( target );
			int dipa = list.Count;
			for (int dore = 0 ; dore < dipa ; dore ++)
			{
				HumanData man = list[dore];
				if (man != null && man.IsLiving && man.IsKing == false)
				{
					if (disables != null && disables.Count > 0)
					{
						if (disables.FindIndex(d=>(d.ManId == man.ManId))>=0)
						{
							continue;
						}
					}
					return man;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first living next-ranking member who is not excluded and passes TestDudaStriker.
	/// For farmers, the exclusions are the next knights, the next knight chief and the next
	/// gunners; otherwise they are the knights and the player unless the player is a gunner.
	/// </summary>
	public	HumanData	NextChief( bool farmer )
	{
		/// <summary>除外ハンターか</summary>
		List<HumanData> disables = addDisableList( (List<HumanData>)null, WorldData.Companys.Knights.GetNextList() );
		disables = addDisableList( disables, WorldData.Companys.Knights.NextChief() );
		if (farmer)
		{
			disables = addDisableList( disables, WorldData.Companys.Gunners.NextChief() );
			disables = addDisableList( disables, WorldData.Companys.Gunners.NextMembers );
		}
		else
		{
			HumanData player = WorldData.PlayerData;
			if (player != null)
			{
				if (player.IsGunner == false)
				{
					disables = addDisableList( disables, player );
				}
			}
		}

		foreach (HumanData hd in NextMembers)
		{
			if (hd.IsLiving)
			{
				if (disables != null && disables.FindIndex(d=>(d.ManId == hd.ManId))>=0)
				{
					continue;
				}
				if (WorldData.Companys.TestDudaStriker( hd, 1 ))
				{
					{
						return hd;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Each overload creates the list only when something is added, so the result stays null while
	/// nothing has been excluded.
	/// </summary>
	List<HumanData>	addDisableList( List<HumanData> list, HumanData add )
	{
		if (add != null)
		{
			if (list == null)
			{
				list = new List<HumanData>();
			}
			list.Add( add );
		}
		return list;
	}
	List<HumanData>	addDisableList( List<HumanData> list, List<ManID> add )
	{
		if (add != null)
		{
			if (list == null)
			{
				list = new List<HumanData>();
			}
			foreach (ManID id in add)
			{
				if (id.Data != null)
				{
					list.Add( id.Data );
				}
			}
		}
		return list;
	}
	List<HumanData>	addDisableList( List<HumanData> list, List<HumanData> add )
	{
		if (add != null)
		{
			if (list == null)
			{
				list = new List<HumanData>();
			}
			list.AddRange( add );
		}
		return list;
	}

	/// <summary>
	/// Counts entries whose person exists and is living; entries with null Data are not counted.
	/// </summary>
	public	int	CountLifeMember()
	{
		if (dicData != null && dicData.Count > 0)
		{
			List<ManID> list = new List<ManID>( dicData.Values );
			return list.FindAll(r=>(r.Data != null && r.Data.IsLiving)).Count;
		}
		return 0;
	}

	/// <summary>
	/// Writes the current ranking and then the next ranking in that order, and LoadFromStream reads them
	/// back in the same order, so the two must change together.
	/// </summary>
	public	void	SaveToStream()
	{
		saveDic( dicData );
		saveDic( nextData );
	}

	/// <summary>
	/// The entry count is stored as a single byte, followed by each rank and its ManID. A null or
	/// empty map writes just a zero byte.
	/// </summary>
	void	saveDic( Dictionary<int, ManID> dic )
	{
		if (dic != null && dic.Count > 0)
		{
			SaveManager.Write( (byte)dic.Count );
			foreach (KeyValuePair<int, ManID> pair in dic)
			{
				SaveManager.Write( pair.Key );
				pair.Value.SaveToStream();
			}
		}
		else
		{
			SaveManager.Write( (byte)0 );
		}
	}

	public	static	RankManager	LoadFromStream()
	{
		RankManager ranker = new RankManager();
		// A current ranking saved empty keeps the empty dictionary of the default constructor.
		ranker.dicData = loadDic() ?? ranker.dicData;
		ranker.nextData = loadDic();
		return ranker;
	}

	/// <summary>
	/// A zero count returns null rather than an empty map, so an empty next ranking loads back as
	/// null.
	/// </summary>
	protected static Dictionary<int, ManID> loadDic()
	{
		int count = SaveManager.ReadByte(false);
		if (count > 0)
		{
			Dictionary<int, ManID> dic = new Dictionary<int, ManID>();
			for (int i = 0 ; i < count ; i ++)
			{
				int rank = SaveManager.ReadInt();
				ManID id = ManID.LoadFromStream();
				dic[rank] = id;
			}
			return dic;
		}
		return null;
	}
}
