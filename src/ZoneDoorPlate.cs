/*
 * Works out which home area a door plate leads to and who heads that household. TargetHouses finds
 * the house through a paired exit zone and caches it. Leaders fills one leader per target house
 * through Reload on first use. GetHouseMember lists residents by birthday with the leader moved to
 * the front. When a search finds nobody, anyone recorded as today's or tomorrow's dead with that
 * home is added back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ZoneDoorPlate : Zone
{
	//--------------------------------------------------------------------------------
	// property
	//--------------------------------------------------------------------------------

	protected AreaName[] targetHouses = null;

	/// <summary>
	/// Filled by Reload; it stays null when there are no target houses, so the Leaders property
	/// calls Reload again on each read in that case.
	/// </summary>
	private List<HumanData> leaders;

    public virtual  AreaName[]              TargetHouses {
        get {
            if( targetHouses == null ) {
                // Maps this plate's tag to another tag by a fixed offset, so Tag 85 gives tag 64;
                // the result is used only if it is an exit tag.
                var tag = (WorldData.Tag)( 62 + ( this.Tag - 83 ) );
                if( WorldData.IsExitTag( tag ) == true ) {
                    var tagObj = AreaController.Instance.GetFieldObject( tag );
                    var tagZone = tagObj == null? null: tagObj.GetComponent<ZoneExit>();
                    if( tagZone != null ) {
                        var             area     = tagZone.LinkAreaName;
                        // A linked home area becomes the target directly; otherwise the first home
                        // area next to the linked area is used.
                        if( AreaData.IsHomeArea( area ) == true ) {
                            targetHouses = new AreaName[] { area };
                        } else {
                            var adjoin  = LinkAreaData.GetAdjoin( area );
                            if( adjoin != null ) {
                                foreach( var areaName in adjoin ) {
                                    if( AreaData.IsHomeArea( areaName ) == true ) {
                                        targetHouses = new AreaName[] { areaName };
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Stays null if any step fails, and is worked out again on the next read, since only a
            // found house is cached.
            return targetHouses;
        }
    }

	public List<HumanData>		Leaders			{get{ if( leaders == null ) Reload(); return leaders;}}

	/// <summary>
	/// ターゲットのハウスエリアをランダムに取得できる
	/// </summary>
	/// <returns></returns>
	public AreaName GetRandomTargetHouses()
	{
		return TargetHouses[ UnityEngine.Random.Range( 0, TargetHouses.Length ) ];
	}

	/// <summary>
	/// ターゲットのハウスエリアの中に、そのエリアが入っているか判定する
	/// </summary>
	/// <returns></returns>
	public bool IsContainTargetHouses( AreaName area )
	{
		foreach( var houseArea in TargetHouses ) {
			if( houseArea.IsEqual( area ) ) {
				return true;
			}
		}
		return false;
	}

/// <summary>
	/// 取得します
	/// 再読込
	/// </summary>
	public void Reload()
	{
		// Builds a new list each time, one entry per target house in the same order, and an entry
		// is null when no head is found.
		if( TargetHouses != null && TargetHouses.Length > 0 )
		{
			leaders = new List<HumanData>();

			foreach( var area in TargetHouses )
			{
				HumanData data = null;

				// King homes take the saved king, striker-type areas take the first living striker
				// with that home, and other areas take the head chosen by scanPeople.
				if( AreaData.KingHomes.IsEqual( area ) ){
					//キングハウス
					data = WorldData.SaveData.KingData.Data;
				}else if(AreaData.GetAreaType( area ) == AreaData.AreaType.Striker){
					//街ハウス
					data = scanStrikers(area);
				}else{
					//農家ハウス
					data = scanPeople(area);
				}

				leaders.Add( data );
			}
		}
	}

	/// <summary>
	/// 取得します
	/// 家主人
	/// </summary>
	private HumanData scanStrikers( AreaName home )
	{
		foreach( var human in WorldData.Companys.Strikers.ListStrikers ){
			if( human.IsLiving == true ){
				if( human.HomeArea.IsEqual( home ) == true ){
					return human;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Acts only on an empty list, so the dead serve as a fallback; it fills the passed list in
	/// place as well as returning it.
	/// </summary>
	private List<HumanData> hoseiDeadMan( List<HumanData> list, AreaName home )
	{
		if( list.Count == 0 ) {
			var         humanDatum  = WorldData.SaveData.TodayDead;
			ManID       deadMan     = null;

			deadMan = humanDatum;
			if( deadMan != null ) {
				if( home.IsEqual( deadMan.Data.HomeArea ) == true ) {
					list.Add( deadMan.Data );
				}
			}

			deadMan = WorldData.SaveData.TomorrowDead;
			if( deadMan != null ) {
				if( home.IsEqual( deadMan.Data.HomeArea ) == true ) {
					list.Add( deadMan.Data );
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 取得します
	/// 家主人
	/// </summary>
	private HumanData scanPeople( AreaName home )
	{
		// Home areas that are not enabled give null without any scan.
		if(home.IsEnable()){
			List<HumanData> reserve	= new List<HumanData>();

			foreach( var human in WorldData.Companys.DictHumans.Values ){
				if( human.IsLiving == true && human.IsEnemyPvP == false ){
					if( home.IsEqual( human.HomeArea ) == true ){
						reserve.Add( human );
					}
				}
			}

			hoseiDeadMan( reserve, home );

			if( reserve != null && reserve.Count > 0 )
			{
				// 比較して選出
				// 世帯主
				List<HumanData>	mans		= new List<HumanData>();
				// 配偶者
				List<HumanData>	wifes		= new List<HumanData>();
				// その他ら
				List<HumanData>	childrens	= new List<HumanData>();

				// Splits residents into family leader, the one recorded as husband, and everyone
				// else; the first group that is not empty, in that order, supplies the result.
				foreach( var person in reserve )
				{
					if( person.Familys.Leader == person.ManId )
					{
						mans.Add( person );
					}
					else if( person.Familys.Husband == person.ManId )
					{
						wifes.Add( person );
					}
					else
					{
						childrens.Add( person );
					}
				}

				if( mans.Count > 0 )
				{
					if( mans.Count >= 2 )
					{
						// When some candidates are living the rest are dropped, then the lowest
						// birthday value comes first; values 120 and 95 put 95 first.
						if( mans.Exists( d => d.IsLiving == true ) )
							mans.RemoveAll( d => d.IsLiving != true );

						mans.Sort( (x,y) => (int)x.BirthDay.Value - (int)y.BirthDay.Value );
					}
					return mans[0];
				}
				else if( wifes.Count > 0 )
				{
					if( wifes.Count >= 2 )
					{
						if( wifes.Exists( d => d.IsLiving == true ) )
							wifes.RemoveAll( d => d.IsLiving != true );

						wifes.Sort( (x,y) => (int)x.BirthDay.Value - (int)y.BirthDay.Value );
					}
					return wifes[0];
				}
				else if( childrens.Count > 0 )
				{
					if( childrens.Count >= 2 )
					{
						if( childrens.Exists( d => d.IsLiving == true ) )
							childrens.RemoveAll( d => d.IsLiving != true );

						childrens.Sort( (x,y) => (int)x.BirthDay.Value - (int)y.BirthDay.Value );
					}
					return childrens[0];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// ターゲットの家のエリア名を取得する
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public AreaName GetTargetHouse( int index = 0 )
	{
		// An index out of range returns unknown instead of throwing.
		if( 0 <= index && index < TargetHouses.Length ) {
			return TargetHouses[ index ];
		}

		return AreaName.unknown;
	}

	/// <summary>
	/// リーダーを取得します
	/// </summary>
	public HumanData GetLeader( int index = 0 )
	{
		if( 0 <= index && index < Leaders.Count ){
			return Leaders[index];
		}

		return null;
	}

	/// <summary>
	/// その家に属する仲間を取得します
	/// </summary>
	public List<HumanData> GetHouseMember( int index = 0 )
	{
		List<HumanData>	data = new List<HumanData>();

		if( 0 <= index && index < TargetHouses.Length ){
			var	home = TargetHouses[index];

			if(home.IsEnable()){
				foreach( var human in WorldData.Companys.DictHumans.Values ){
					// Keeps living, born residents who are not PvP enemies, and skips age-zero
					// ones on their birthday.
					if( human.IsLiving == true && human.HomeArea == home && human.IsFetus == false
						&& human.IsEnemyPvP == false ) {
						if( human.Age == 0 && human.IsBirthday ) {
							continue;
						}
						data.Add( human );
					}
				}

				hoseiDeadMan( data, home );

				// With two or more, orders by birthday; a non-living first entry moves to the end,
				// otherwise the leader from GetLeader is swapped into slot 0, so a leader at index
				// 2 trades places with index 0.
				if( data.Count >= 2 ) {
					data.Sort( (x,y) => (int)x.BirthDay.Value - (int)y.BirthDay.Value );
					if( data[0].IsLiving != true ) {
						var human = data[0];
						data.RemoveAt( 0 );
						data.Add( human );
					} else {
						var leader = GetLeader( index );
						if( leader != null ) {
							int ix = data.FindIndex( f => f.ManId == leader.ManId );
							if( 0 < ix ) {
								data[ix] = data[0];
								data[0] = leader;
							}
						}
					}
				}
			}
		}
		return data;
	}
}
