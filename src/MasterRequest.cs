/*
 * Requests one master table from the server and loads the returned rows into Master. The
 * constructor sends the table's name and cached date to load.php through the HttpRequest base.
 * When the request succeeds, success turns each entry of Response into the record class that
 * matches the stored type and hands it to the matching Master add method. It then saves that
 * table's cache and calls base.success. Sale tables get an extra pass that hands every entry to
 * Master.DelSaleRecord before any entry is added.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MasterRequest : HttpRequest
{
	/// <summary>
	/// Set once in the constructor and read only in success to pick the record class, so one
	/// request loads exactly one table.
	/// </summary>
	protected Master.Type type;

	/// <summary>
	/// makeParam runs inside the base-constructor call, so the name and cached date are fixed
	/// before type is stored; the two null arguments are passed to HttpRequest unchanged.
	/// </summary>
	public MasterRequest( Master.Type type )
		:base( makeParam( Master.GetName( type ), Master.GetCashDate( type ) ), null, null )
	{
		this.type = type;
	}

	public override string File{
		get{ return "load.php"; }
	}

	/// <summary>
	/// Builds a map with exactly the keys table_name and table_date; a null date is stored as a
	/// null value rather than left out.
	/// </summary>
	protected static Dictionary< string , string > makeParam( string name , string date )
	{
		var ret = new Dictionary< string , string >();
		ret[ "table_name" ] = name;
		ret[ "table_date" ] = date;
		return ret;
	}

	protected override void success()
	{
		// Becomes true once the response has at least one key. An empty response leaves it false,
		// so no cache is saved, though base.success still runs.
		bool table = false;

		if( type == Master.Type.Sale )
		{
			// 該当するデータがなければ、過去の情報を削除する
			foreach( string key in Response.Keys )
			{
				// Every response value must be a Dictionary<string, object>; any other value makes
				// this cast throw, which stops success before base.success is reached.
				var json = (Dictionary< string , object >)Response[ key ];
				Master.DelSaleRecord( new MasterSale( json ) );
			}
		}

		// For Sale, this second loop starts only after the deletion pass above has covered every
		// entry.
		foreach( string key in Response.Keys )
		{
			var json = (Dictionary< string , object >)Response[ key ];

			switch( type )
			{
			case Master.Type.Version:			Master.AddVersionRecord    (new MasterVersion          (json));	break;
			case Master.Type.Skill:				Master.AddSkillRecord      (new MasterSkill            (json));	break;
			case Master.Type.Weapon:			Master.AddWeaponRecord     (new MasterWeapon           (json));	break;
			case Master.Type.Enemy:				Master.AddEnemyRecord      (new MasterEnemy            (json));	break;
			case Master.Type.EnemyGroup:		Master.AddEnemyGroupRecord (new MasterEnemyGroup       (json));	break;
			case Master.Type.EnemyLottery:		Master.AddEnemyLotteryRecord( new MasterEnemyLottery   (json));	break;
			case Master.Type.Trap:				Master.AddTrapRecord       (new MasterTrap             (json));	break;
			case Master.Type.TrapLottery:		Master.AddTrapLotteryRecord( new MasterTrapLottery     (json));	break;
			case Master.Type.Dungeon:			Master.AddDungeonRecord    (new MasterDungeon          (json));	break;
			case Master.Type.DungeonStage:		Master.AddDungeonStageRecord (new MasterDungeonStage   (json));	break;
			case Master.Type.DungeonLottery:	Master.AddDungeonLotteryRecord( new MasterDungeonLottery(json));break;
			case Master.Type.Item:				Master.AddItemRecord       (new MasterItem             (json));	break;
			case Master.Type.ItemLottery:		Master.AddItemLotteryRecord( new MasterItemLottery     (json));	break;
			case Master.Type.ItemFusion:		Master.AddItemFusionRecord   (new MasterItemFusion     (json));	break;
			case Master.Type.RewardLottery:		Master.AddRewardLotteryRecord( new MasterRewardLottery     (json));	break;
			case Master.Type.Shop:				Master.AddShopRecord       (new MasterShop             (json));	break;
			case Master.Type.Crop:				Master.AddCropRecord       (new MasterCrop             (json));	break;
			case Master.Type.Exp:				Master.AddExpRecord        (new MasterExp              (json));	break;
			case Master.Type.Costume:			Master.AddCostumeRecord    (new MasterCostume          (json));	break;
			case Master.Type.Accessory:			Master.AddAccessoryRecord  (new MasterAccessory        (json));	break;
			case Master.Type.Fish:				Master.AddFishRecord       (new MasterFish             (json));	break;
			case Master.Type.FishLottery:		Master.AddFishLotteryRecord(new MasterFishLottery      (json));	break;
			case Master.Type.Loginbonus:		Master.AddLoginbonusRecord(new MasterLoginbonus        (json));	break;
			case Master.Type.Quest:				Master.AddQuestRecord     (new MasterQuest             (json));	break;
			case Master.Type.Message:			Master.AddMessageRecord   (new MasterMessage           (json));	break;
			case Master.Type.Fortune:			Master.AddFortuneRecord   (new MasterFortune           (json));	break;
			case Master.Type.Food:				Master.AddFoodRecord      (new MasterFood              (json));	break;
			case Master.Type.Guide:				Master.AddGuideRecord     (new MasterGuide             (json));	break;
			case Master.Type.Book:				Master.AddBookRecord      (new MasterBook              (json));	break;
			case Master.Type.Distribution:		Master.AddDistributionRecord  (new MasterDistribution  (json));	break;
			case Master.Type.History:			Master.AddHistoryRecord   (new MasterHistory (json));	break;
			case Master.Type.GuideBook:			Master.AddGuideBookRecord (new MasterGuideBook (json));break;
			case Master.Type.Gem:				Master.AddGemRecord		  (new MasterGem (json));break;
			case Master.Type.LimitedEvent:		Master.AddLimitedEventRecord(new MasterLimitedEvent(json));break;
			case Master.Type.LocalNotice:		Master.AddLocalNoticeRecord(new MasterLocalNotice(json));break;
			case Master.Type.Effect:			Master.AddEffectRecord(new MasterEffect(json));break;
			case Master.Type.Interior:			Master.AddInteriorRecord(new MasterInterior(json));break;
			case Master.Type.Gacha:				Master.AddGachaRecord(new MasterGacha(json));break;
			case Master.Type.Premium:			Master.AddPremiumRecord(new MasterPremium(json));break;
			case Master.Type.Sale:				Master.AddSaleRecord(new MasterSale(json));break;
			// A type with no case builds no record, yet still sets table, so its cache is saved
			// anyway.
			default:							break;
			}
			table = true;
		}

		if( table )
		{
			Master.SaveCash( type );

			// Read after all records are built and saved; when set, the save data is flagged as
			// needing a cache clear.
			if( EnumUtility.IsEnumError )
				GameSystem.Instance.SaveDataInfo.IsNeedCacheClear = true;
		}

		base.success();
	}
}
