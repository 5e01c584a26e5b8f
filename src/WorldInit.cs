/*
 * Loads the initial data on construction and runs the per-day world update each morning.
 * InitialyzeDaily always makes four common cleanup calls first. It then branches on the day value
 * of Today to run the company, school and drop events tied to particular days. It returns a gold
 * amount on days that pay out, otherwise 0. fighterSupportGold pays the fighting groups and
 * reports the amount only when the player was among those paid.
 */
using System.Collections.Generic;
public class WorldInit
{
	/// <summary>
	/// The country level is reset only when LoadInitialData returns true; on false the constructor
	/// does nothing more.
	/// </summary>
	public WorldInit()
	{
		//----------------▼初期化▼----------------
		if(GameSystem.Instance.FileManager.LoadInitialData())
		{
			WorldData.SaveData.ResetCountryLevel();
		}
	}
	//----------------▲初期化▲----------------
	//----------------▼朝の初期化▼----------------
	public static int InitialyzeDaily()
	{
		WorldData.Companys.Knights.CleanNextChiefCache();
		WorldData.SaveData.InitDiscussion();
		WorldData.WeddingSchedules.CleanupOldWedding();
		WorldData.Companys.School.InitLunchList();
		// Days not listed, such as 6, 9 or 21, run only the four calls above and return 0.
		switch( WorldData.SaveData.Today.ValueDay )
		{
		case 0:
			WorldData.Companys.School.RecoverStudents();
			WorldData.SaveData.AddExpOnNewYear();
			WorldData.Companys.School.InitSchoolEnv();
			if( WorldData.SaveData.Today.IsDDCupAfter == true )
			{
				WorldData.DropData.CleanupGibble();
			}
			WorldData.Companys.Knights.NewYear();
			WorldData.Companys.Gunners.SetupNewYear();
			if( WorldData.SaveData.Today.IsDDCupYear == true )
			{
				WorldData.DropData.CleanupGibble();
				WorldData.Companys.DDCup.Setup();
			}
			else
			{
				WorldData.Companys.Knights.SetupTournament(CompanyKnight.Category.Choose);
				WorldData.Companys.Knights.SetupTournament(CompanyKnight.Category.Chivalric);
			}
			WorldData.Companys.Strikers.SetupLeague();
			WorldData.Companys.Farmers.SetupNewYear();
			WorldData.Companys.Gunners.GoOutGunTopHouse();
			break;
		// Days 1 to 4 register NPC choice entries only outside DDCup years, with flags
		// (true,false), (true,false), (false,false), then (false,true).
		case 1:
			WorldData.Companys.School.RecoverStudents();
			WorldData.Companys.Gunners.AutoCandidate();
			WorldData.Companys.InitialyzeRivals();
			if( WorldData.SaveData.Today.IsDDCupYear == true )
			{
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(true,false);
			}
			break;
		case 2:
			if( WorldData.SaveData.Today.IsDDCupYear == true )
			{
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(true,false);
			}
			break;
		case 3:
			if( WorldData.SaveData.Today.IsDDCupYear == true )
			{
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(false,false);
			}
			break;
		case 4:
			if( WorldData.SaveData.Today.IsDDCupYear == true )
			{
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(false,true);
			}
			break;
		case 5:
			WorldData.DropData.CleanupDelivery();
			break;
		case 7:
			WorldData.Companys.FishCompe = new FishingCompetition();
			break;
		case 8:
			WorldData.DropData.RecalledBazaar();
			break;
		case 19:
			WorldData.SaveData.InitEnaCon20th();
			// A positive payout returns at once. Zero falls through to break and the method
			// returns 0 anyway.
			int moneyF = fighterSupportGold();
			if( moneyF > 0 )
			{
				return moneyF;
			}
			break;
		case 20:
			WorldData.SaveData.FinalizeEnaCon21th();
			break;
		case 25:
			WorldData.DropData.CleanupSeed();
			break;
		case 27:
			if( WorldData.SaveData.IsWorkFarm == true )
			{
				int moneyA = WorldData.Companys.Farmers.FarmerSupportGold();
				if( moneyA > 0 )
				{
					return moneyA;
				}
			}
			break;
		case 28:
			{
				// Payroll is computed first. ResetNextCache runs before GetNextList, and that one
				// list then feeds both SortGunner (skipped in DDCup years) and SortFarm.
				int moneyB	= WorldData.Companys.CalcPayroll();
				WorldData.Companys.Knights.ResetNextCache();
				List<ManID> listNext = WorldData.Companys.Knights.GetNextList();
				if( WorldData.SaveData.Today.IsDDCupYear == true )
				{
				}
				else
				{
					WorldData.Companys.Gunners.SortGunner(listNext);
				}
				WorldData.Companys.Farmers.SortFarm(listNext);
				// The amount is returned only after sorting, so the sorts run whether or not
				// anything was paid.
				if( moneyB > 0 )
				{
					return moneyB;
				}
			}
			break;
		case 29:
			WorldData.Companys.Strikers.Init30th();
			WorldData.Companys.Leaders.ResetLeaders30th();
			WorldData.Companys.School.UpdateSchoolTop();
			break;
		}
		return 0;
	}
	//----------------▲朝の初期化▲----------------
	private static int fighterSupportGold()
	{
		// Pays nothing and returns 0 unless IsPromoteMartial is set. With IsEmphasisMartial each
		// recipient gets 5000, otherwise 2500.
		if(WorldData.SaveData.IsPromoteMartial == true)
		{
			int add;
			bool sumup = false;
			if(WorldData.SaveData.IsEmphasisMartial == true)
			{
				add = 5000;
			}else{
				add = 2500;
			}

			foreach(HumanData data in WorldData.Companys.DictHumans.Values)
			{
				// Only living adults that aren't PvP enemies and belong to Knight, Striker or
				// Gunner are paid; other groups fall out of the switch untouched.
				if(data.IsLiving == true && data.IsAdult == true && data.IsEnemyPvP == false)
				{
					switch(data.Company)
					{
					case HumanData.Group.Knight:
					case HumanData.Group.Striker:
					case HumanData.Group.Gunner:
						data.AddMoney(add);
						if(data.IsPlayer	== true		)
						{
							sumup = true;
						}
						break;
					}
				}
			}
			// The result reports the player's own gain. With emphasis on and the player a knight
			// it is 5000, while a player farmer gets 0 even though the fighters were paid.
			if(sumup == true)
			{
				return add;
			}
		}
		return 0;
	}
}
