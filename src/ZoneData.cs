/*
 * Maps a game area, together with flags about the hit and the character, to numeric ids used for
 * item and enemy lotteries. It also returns a fishing strength value chosen by area, season and
 * time of day. Each method is an independent lookup with no shared state. In the switch-based
 * methods, any area that isn't listed returns 0. Across the item methods, a hit always gives the
 * miss id plus one.
 */
using UnityEngine;


// 場所に関する static methods
public static class ZoneData
{
    //===========================================
    // 植拓アイテム抽選ID
    //===========================================
    public static uint GetPlantItemLotteryId(AreaName area, bool hit, bool adult)
    {
        // Areas the switch does not list leave item at 0, and 0 is returned.
        int item = 0;

        switch (area) {
        // 畑
        case AreaName.area_farm1:
        case AreaName.area_farm2:
        case AreaName.area_farm3:
        case AreaName.area_farm4:
        case AreaName.area_farm5:
        case AreaName.area_farm6:
        case AreaName.area_farm7:
        case AreaName.area_farm8:
        // 牧場
        case AreaName.area_ranch:
        case AreaName.area_ranch2:
            // Farms and ranches use 502/503 for adult and 512/513 otherwise. For example, a
            // non-adult hit in area_farm3 gives 513.
            if (adult) {
                item = !hit ? 502 : 503;
            } else {
                item = !hit ? 512 : 513;
            }
            break;

		// フォーモス川
		case AreaName.area_fomos:
			// The Fomos river ignores adult: a miss gives 520 and a hit gives 521.
			item = !hit ? 520 : 521;
			break;

        // 崖下の川
        case AreaName.area_river_k:
        // 森の川 上
        case AreaName.area_forest1_k:
        // 石切山の登り口
        case AreaName.area_mountainpath:
        // 石切山川
        case AreaName.area_river_m:
            // These river and path areas use 500/501 for adult and 510/511 otherwise.
            if (adult) {
                item = !hit ? 500 : 501;
            } else {
                item = !hit ? 510 : 511;
            }
            break;
        }

        // The int is cast to uint; every value set above is non-negative.
        return (uint)item;
    }

    //===========================================
	// 採掘アイテム抽選ID
	//===========================================
	public static uint GetMineItemLotteryId(AreaName area, bool hit, bool adult, bool striker)
	{
		int item = 0;

		switch (area) {
		// 洞窟 (石切山を含む)
		case AreaName.area_cave1:
		case AreaName.area_cave2:
		case AreaName.area_cave3:
			// striker is checked before adult, so an adult striker with a hit in area_cave2 gets
			// 601, not 603.
			if (striker) {
				item = !hit ? 600 : 601;
			}else if (adult) {
				item = !hit ? 602 : 603;
			} else{
				item = !hit ? 610 : 611;
			}
			break;

		// フォーモス川
		case AreaName.area_fomos:
			// On the Fomos river neither striker nor adult matters: a miss gives 620 and a hit
			// gives 621.
			item = !hit ? 620 : 621;
			break;
		}

		return (uint)item;
	}

	//===========================================
    // 薬草採集アイテム抽選ID
	//===========================================
	public static uint GetHerbItemLotteryId(AreaName area, bool hit
									, bool adult,  bool gunner)
	{
		int item = 0;

		switch (area) {
		// 深森 M
		case AreaName.area_forest1_m:
		case AreaName.area_forest2_m:
		case AreaName.area_forest3_m:
		case AreaName.area_forest_m:
			// gunner takes priority over adult in the same way: a non-adult gunner's miss in
			// area_forest2_m gives 700.
			if (gunner) {
				item = !hit ? 700 : 701;
			} else if (adult){
				item = !hit ? 702 : 703;
			} else {
				item = !hit ? 710 : 711;
			}
			break;

		// フォーモス川
		case AreaName.area_fomos:
			// On the Fomos river neither gunner nor adult matters: a miss gives 720 and a hit
			// gives 721.
			item = !hit ? 720 : 721;
			break;
		}

		return (uint)item;
	}

    //===========================================
    // 星形の花束抽選ID
    //===========================================
    public static uint GetStarFlowerItemLotteryId()
    {
        // Always 999; there are no inputs that could change it.
        return 999;
    }


    //===========================================
	// 敵出現抽選ID
	//===========================================
	public static uint GetEnemyLotteryId(WorldData.Tag tag, AreaName area)
	{
		// tag picks the table. Mine covers the three caves and the Fomos river, and Herb covers
		// the four deep-forest areas and the Fomos river. Any other tag or area gives 0. The Fomos
		// river gives 6140 under Mine and 6240 under Herb.
		int lotteryId = 0;

		// 採掘中
		if (tag == WorldData.Tag.Mine) {

			// 洞窟
			switch (area) {
			case AreaName.area_cave1:	// 石切山
				lotteryId = 6100;
				break;
			case AreaName.area_cave2:	// マインカート坑道
				lotteryId = 6110;
				break;
			case AreaName.area_cave3:	// ウォルの洞窟
				lotteryId = 6120;
				break;
			case AreaName.area_fomos:	// フォーモス川
				lotteryId = 6140;
				break;
			}

		} // 採集
		else if (tag == WorldData.Tag.Herb) {
			
			// 森1～4
			switch (area) {
			case AreaName.area_forest1_m:	// 深森 1
				lotteryId = 6210;
				break;
			case AreaName.area_forest2_m:	// 深森 2
				lotteryId = 6220;
				break;
			case AreaName.area_forest3_m:	// 深森 3
				lotteryId = 6230;
				break;
			case AreaName.area_forest_m:    // 深森 4
				lotteryId = 6200;
				break;
			case AreaName.area_fomos:	// フォーモス川
				lotteryId = 6240;
				break;
			}
		}

		return (uint)lotteryId;
	}

    //===========================================
    // 釣った時の引き抜く強さ判定
    //===========================================
    public static int GetFishingHitValue( AreaName area, GameDate date)
    {
        // フォーモス川
        if (area == AreaName.area_fomos)
        {
            // The Fomos river returns 10 before the date is read, in every season and hour.
            return 10;
        }
        // Otherwise the season, then the hour, chooses which areas get a value. For example, a
        // summer morning at area_port2 gives 25. Hours other than Morning, Afternoon and Evening
        // find no case and fall through.
        GameDate.Season ec_season = date.ValueSeason4;
        if (ec_season == GameDate.Season.Spring)
        {
            switch (date.ValueHour)
            {
                case GameDate.Hour.Morning:
                    if ( area.IsEqual(AreaName.area_stonebridge) || 
                         area.IsEqual(AreaName.area_port1) || 
                         area.IsEqual(AreaName.area_river_m)
                    ) return 15;
                    break;
                case GameDate.Hour.Afternoon:
                    if (area.IsEqual(AreaName.area_woodenbridge) || 
                        area.IsEqual(AreaName.area_port2) || 
                        area.IsEqual(AreaName.area_port3)
                    ) return 10;
                    break;
                case GameDate.Hour.Evening:
                    if (area.IsEqual(AreaName.area_stonebridge) || 
                        area.IsEqual(AreaName.area_port1) || 
                        area.IsEqual(AreaName.area_river_m)
                    ) return 15;
                    break;
            }
        } else if (ec_season == GameDate.Season.Summer)
        {
            switch (date.ValueHour)
            {
                case GameDate.Hour.Morning:
                    if (area.IsEqual(AreaName.area_woodenbridge) || 
                        area.IsEqual(AreaName.area_port2) || 
                        area.IsEqual(AreaName.area_port3)
                    ) return 25;
                    break;
                case GameDate.Hour.Afternoon:
                    if ( area.IsEqual(AreaName.area_trail) ||
                         area.IsEqual(AreaName.area_river_k)
                    ) return 10;
                    break;
                case GameDate.Hour.Evening:
                    if (area.IsEqual(AreaName.area_trail) || 
                        area.IsEqual(AreaName.area_river_k)
                    ) return 15;
                    break;
            }
        } else if (ec_season == GameDate.Season.Autumn)
        {
            switch (date.ValueHour)
            {
                case GameDate.Hour.Morning:
                    if (area.IsEqual(AreaName.area_trail) || 
                        area.IsEqual(AreaName.area_river_k)
                    ) return 15;
                    break;
                case GameDate.Hour.Afternoon:
                    if (area.IsEqual(AreaName.area_woodenbridge) || 
                        area.IsEqual(AreaName.area_port2) || 
                        area.IsEqual(AreaName.area_port3)
                    ) return 10;
                    break;
                case GameDate.Hour.Evening:
                    if (area.IsEqual(AreaName.area_trail) || 
                        area.IsEqual(AreaName.area_river_k)
                    ) return 10;
                    break;
            }
        }
        else if (ec_season == GameDate.Season.Winter)
        {
            switch (date.ValueHour)
            {
                case GameDate.Hour.Morning:
                    if (area.IsEqual(AreaName.area_stonebridge) || 
                        area.IsEqual(AreaName.area_port1) || 
                        area.IsEqual(AreaName.area_river_m)
                    ) return 10;
                    break;
                case GameDate.Hour.Afternoon:
                    if (area == AreaName.area_woodenbridge || 
                        area == AreaName.area_port2 || 
                        area == AreaName.area_port3
                    ) return 5;
                    break;
                case GameDate.Hour.Evening:
                    if (area.IsEqual(AreaName.area_stonebridge) || 
                        area.IsEqual(AreaName.area_port1) || 
                        area.IsEqual(AreaName.area_river_m)
                    ) return 10;
                    break;
            }
        }
        // Reached by every combination that matches no case, such as a spring evening at
        // area_trail.
        return 0;
    }
};
