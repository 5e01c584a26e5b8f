using System;
using System.Collections.Generic;

/// <summary>マスターデータ.</summary>
/// <remarks>
/// Every master table lives here as a list of its MasterXxx records.
/// ・check.php names the tables with GetName and MasterCheckRequest compares their dates with GetCashDate.
/// ・load.php sends the rows of one table; MasterRequest adds them with AddXxxRecord and then writes
///   the table to its cache file with SaveCash.
/// ・Initialize drops everything held in memory and reads every table back from its cache file.
/// The cache file of a table is "c_" + its name, written with FileSystem.WriteCryptoObj (encrypted
/// BinaryFormatter of the record list), so DeleteFiles("c_*") removes them all.
/// </remarks>
public static class Master
{
	//========================================================================//
	//  テーブル                                                              //
	//========================================================================//
	/// <summary>テーブル番号.</summary>
	/// <remarks>
	/// TitlePanel indexes its request array by the position of each value, so the values run from 0
	/// without gaps, in the order of masterName below.
	/// </remarks>
	public enum Type : int {
		Version = 0,
		Skill,
		Weapon,
		Enemy,
		EnemyGroup,
		EnemyLottery,
		Trap,
		TrapLottery,
		Dungeon,
		DungeonStage,
		DungeonLottery,
		Item,
		ItemLottery,
		ItemFusion,
		RewardLottery,
		Shop,
		Crop,
		Exp,
		Costume,
		Accessory,
		Fish,
		FishLottery,
		Loginbonus,
		Quest,
		Message,
		Fortune,
		Food,
		Guide,
		Book,
		Distribution,
		History,
		GuideBook,
		Gem,
		LimitedEvent,
		LocalNotice,
		Effect,
		Interior,
		Gacha,
		Premium,
		Sale,
	};

	/// <summary>テーブル名.</summary>
	/// <remarks>The names sent as "table_name" to load.php and the keys of the check.php reply.</remarks>
	private static readonly string[] masterName = new string[] {
		"master_version",
		"master_skill",
		"master_weapon",
		"master_enemy",
		"master_enemy_group",
		"master_enemy_lottery",
		"master_trap",
		"master_trap_lottery",
		"master_dungeon",
		"master_dungeon_stage",
		"master_dungeon_lottery",
		"master_item",
		"master_item_lottery",
		"master_item_fusion",
		"master_reward_lottery",
		"master_shop",
		"master_crop",
		"master_exp",
		"master_costume",
		"master_accessory",
		"master_fish",
		"master_fish_lottery",
		"master_loginbonus",
		"master_quest",
		"master_message",
		"master_fortune",
		"master_food",
		"master_guide",
		"master_book",
		"master_distribution",
		"master_history",
		"master_guide_book",
		"master_gem",
		"master_limited_event",
		"master_local_notice",
		"master_effect",
		"master_interior",
		"master_gacha",
		"master_premium",
		"master_sale",
	};

	/// <summary>テーブル名取得.</summary>
	public static string GetName(Type type) { return masterName[(int)type]; }

	/// <summary>キャッシュなしの日付.</summary>
	/// <remarks>
	/// The date of a table with no cached rows; older than any server date, so such a table is
	/// always loaded in full. The user tables of read.php use it the same way.
	/// </remarks>
	public const string InitialDate = "2000-01-01 00:00:00";

	//========================================================================//
	//  データ                                                                //
	//========================================================================//
	private static List<MasterVersion>			version;
	public static List<MasterSkill>				Skill;
	private static List<MasterWeapon>			weapon;
	private static List<MasterEnemy>			enemy;
	private static List<MasterEnemyGroup>		enemyGroup;
	private static List<MasterEnemyLottery>		enemyLottery;
	private static List<MasterTrap>				trap;
	private static List<MasterTrapLottery>		trapLottery;
	public static List<MasterDungeon>			Dungeon;
	private static List<MasterDungeonStage>		dungeonStage;
	private static List<MasterDungeonLottery>	dungeonLottery;
	public static List<MasterItem>				Item;
	private static List<MasterItemLottery>		itemLottery;
	public static List<MasterItemFusion>		ItemFusion;
	private static List<MasterRewardLottery>	rewardLottery;
	private static List<MasterShop>				shop;
	private static List<MasterCrop>				crop;
	private static List<MasterExp>				exp;
	private static List<MasterCostume>			costume;
	private static List<MasterAccessory>		accessory;
	private static List<MasterFish>				fish;
	private static List<MasterFishLottery>		fishLottery;
	public static List<MasterLoginbonus>		Loginbonus;
	public static List<MasterQuest>				Quest;
	private static List<MasterMessage>			message;
	private static List<MasterFortune>			fortune;
	private static List<MasterFood>				food;
	private static List<MasterGuide>			guide;
	private static List<MasterBook>				book;
	public static List<MasterDistribution>		Distribution;
	public static List<MasterHistory>			History;
	public static List<MasterGuideBook>			GuideBook;
	private static List<MasterGem>				gem;
	public static List<MasterLimitedEvent>		LimitedEvent;
	private static List<MasterLocalNotice>		localNotice;
	public static List<MasterEffect>			Effect;
	private static List<MasterInterior>			interior;
	private static List<MasterGacha>			gacha;
	private static List<MasterPremium>			premium;
	public static List<MasterSale>				Sale;

	/// <summary>アイテム検索用.</summary>
	/// <remarks>Item is looked up by id from about a hundred places, so its ids are indexed.</remarks>
	private static Dictionary<uint, MasterItem>	itemIndex;

	/// <summary>Static constructor: every list exists, even before Initialize.</summary>
	static Master()
	{
		clear();
	}

	//========================================================================//
	//  初期化・キャッシュ                                                    //
	//========================================================================//
	/// <summary>初期化.</summary>
	/// <remarks>
	/// Drops every record in memory and reads every table back from its cache file; a table
	/// without a readable cache starts empty and dates from InitialDate.
	/// </remarks>
	public static void Initialize()
	{
		version			= loadCash<MasterVersion>		(Type.Version);
		Skill			= loadCash<MasterSkill>			(Type.Skill);
		weapon			= loadCash<MasterWeapon>		(Type.Weapon);
		enemy			= loadCash<MasterEnemy>			(Type.Enemy);
		enemyGroup		= loadCash<MasterEnemyGroup>	(Type.EnemyGroup);
		enemyLottery	= loadCash<MasterEnemyLottery>	(Type.EnemyLottery);
		trap			= loadCash<MasterTrap>			(Type.Trap);
		trapLottery		= loadCash<MasterTrapLottery>	(Type.TrapLottery);
		Dungeon			= loadCash<MasterDungeon>		(Type.Dungeon);
		dungeonStage	= loadCash<MasterDungeonStage>	(Type.DungeonStage);
		dungeonLottery	= loadCash<MasterDungeonLottery>(Type.DungeonLottery);
		Item			= loadCash<MasterItem>			(Type.Item);
		itemLottery		= loadCash<MasterItemLottery>	(Type.ItemLottery);
		ItemFusion		= loadCash<MasterItemFusion>	(Type.ItemFusion);
		rewardLottery	= loadCash<MasterRewardLottery>	(Type.RewardLottery);
		shop			= loadCash<MasterShop>			(Type.Shop);
		crop			= loadCash<MasterCrop>			(Type.Crop);
		exp				= loadCash<MasterExp>			(Type.Exp);
		costume			= loadCash<MasterCostume>		(Type.Costume);
		accessory		= loadCash<MasterAccessory>		(Type.Accessory);
		fish			= loadCash<MasterFish>			(Type.Fish);
		fishLottery		= loadCash<MasterFishLottery>	(Type.FishLottery);
		Loginbonus		= loadCash<MasterLoginbonus>	(Type.Loginbonus);
		Quest			= loadCash<MasterQuest>			(Type.Quest);
		message			= loadCash<MasterMessage>		(Type.Message);
		fortune			= loadCash<MasterFortune>		(Type.Fortune);
		food			= loadCash<MasterFood>			(Type.Food);
		guide			= loadCash<MasterGuide>			(Type.Guide);
		book			= loadCash<MasterBook>			(Type.Book);
		Distribution	= loadCash<MasterDistribution>	(Type.Distribution);
		History			= loadCash<MasterHistory>		(Type.History);
		GuideBook		= loadCash<MasterGuideBook>		(Type.GuideBook);
		gem				= loadCash<MasterGem>			(Type.Gem);
		LimitedEvent	= loadCash<MasterLimitedEvent>	(Type.LimitedEvent);
		localNotice		= loadCash<MasterLocalNotice>	(Type.LocalNotice);
		Effect			= loadCash<MasterEffect>		(Type.Effect);
		interior		= loadCash<MasterInterior>		(Type.Interior);
		gacha			= loadCash<MasterGacha>			(Type.Gacha);
		premium			= loadCash<MasterPremium>		(Type.Premium);
		Sale			= loadCash<MasterSale>			(Type.Sale);

		itemIndex = new Dictionary<uint, MasterItem>();
		foreach (MasterItem record in Item) {
			itemIndex[record.Id] = record;
		}
	}

	/// <summary>全テーブルを空にする.</summary>
	private static void clear()
	{
		version			= new List<MasterVersion>();
		Skill			= new List<MasterSkill>();
		weapon			= new List<MasterWeapon>();
		enemy			= new List<MasterEnemy>();
		enemyGroup		= new List<MasterEnemyGroup>();
		enemyLottery	= new List<MasterEnemyLottery>();
		trap			= new List<MasterTrap>();
		trapLottery		= new List<MasterTrapLottery>();
		Dungeon			= new List<MasterDungeon>();
		dungeonStage	= new List<MasterDungeonStage>();
		dungeonLottery	= new List<MasterDungeonLottery>();
		Item			= new List<MasterItem>();
		itemLottery		= new List<MasterItemLottery>();
		ItemFusion		= new List<MasterItemFusion>();
		rewardLottery	= new List<MasterRewardLottery>();
		shop			= new List<MasterShop>();
		crop			= new List<MasterCrop>();
		exp				= new List<MasterExp>();
		costume			= new List<MasterCostume>();
		accessory		= new List<MasterAccessory>();
		fish			= new List<MasterFish>();
		fishLottery		= new List<MasterFishLottery>();
		Loginbonus		= new List<MasterLoginbonus>();
		Quest			= new List<MasterQuest>();
		message			= new List<MasterMessage>();
		fortune			= new List<MasterFortune>();
		food			= new List<MasterFood>();
		guide			= new List<MasterGuide>();
		book			= new List<MasterBook>();
		Distribution	= new List<MasterDistribution>();
		History			= new List<MasterHistory>();
		GuideBook		= new List<MasterGuideBook>();
		gem				= new List<MasterGem>();
		LimitedEvent	= new List<MasterLimitedEvent>();
		localNotice		= new List<MasterLocalNotice>();
		Effect			= new List<MasterEffect>();
		interior		= new List<MasterInterior>();
		gacha			= new List<MasterGacha>();
		premium			= new List<MasterPremium>();
		Sale			= new List<MasterSale>();
		itemIndex		= new Dictionary<uint, MasterItem>();
	}

	/// <summary>テーブルのリスト.</summary>
	private static object getTable(Type type)
	{
		switch (type) {
		case Type.Version:			return version;
		case Type.Skill:			return Skill;
		case Type.Weapon:			return weapon;
		case Type.Enemy:			return enemy;
		case Type.EnemyGroup:		return enemyGroup;
		case Type.EnemyLottery:		return enemyLottery;
		case Type.Trap:				return trap;
		case Type.TrapLottery:		return trapLottery;
		case Type.Dungeon:			return Dungeon;
		case Type.DungeonStage:		return dungeonStage;
		case Type.DungeonLottery:	return dungeonLottery;
		case Type.Item:				return Item;
		case Type.ItemLottery:		return itemLottery;
		case Type.ItemFusion:		return ItemFusion;
		case Type.RewardLottery:	return rewardLottery;
		case Type.Shop:				return shop;
		case Type.Crop:				return crop;
		case Type.Exp:				return exp;
		case Type.Costume:			return costume;
		case Type.Accessory:		return accessory;
		case Type.Fish:				return fish;
		case Type.FishLottery:		return fishLottery;
		case Type.Loginbonus:		return Loginbonus;
		case Type.Quest:			return Quest;
		case Type.Message:			return message;
		case Type.Fortune:			return fortune;
		case Type.Food:				return food;
		case Type.Guide:			return guide;
		case Type.Book:				return book;
		case Type.Distribution:		return Distribution;
		case Type.History:			return History;
		case Type.GuideBook:		return GuideBook;
		case Type.Gem:				return gem;
		case Type.LimitedEvent:		return LimitedEvent;
		case Type.LocalNotice:		return localNotice;
		case Type.Effect:			return Effect;
		case Type.Interior:			return interior;
		case Type.Gacha:			return gacha;
		case Type.Premium:			return premium;
		case Type.Sale:				return Sale;
		}
		return null;
	}

	/// <summary>キャッシュファイル名.</summary>
	private static string getCashName(Type type) { return "c_" + GetName(type); }

	/// <summary>ファイルマネージャ.</summary>
	private static FileSystem fileManager
	{
		get { return (GameSystem.Instance != null) ? GameSystem.Instance.FileManager : null; }
	}

	/// <summary>キャッシュ保存.</summary>
	/// <remarks>Writes the whole table, not only the rows of the last load.</remarks>
	public static void SaveCash(Type type)
	{
		FileSystem fs = fileManager;
		object table = getTable(type);
		if (fs != null && table != null) {
			fs.WriteCryptoObj(getCashName(type), table);
		}
	}

	/// <summary>キャッシュ読み込み.</summary>
	/// <remarks>
	/// A missing, unreadable or foreign cache file gives an empty table; its date is then
	/// InitialDate and the next check reloads the table in full, which rewrites the file.
	/// </remarks>
	private static List<T> loadCash<T>(Type type)
	{
		List<T> list = null;
		FileSystem fs = fileManager;
		if (fs != null) {
			try {
				list = fs.ReadCryptoObj(getCashName(type), true) as List<T>;
			} catch (Exception) {
				list = null;
			}
		}
		return (list != null) ? list : new List<T>();
	}

	/// <summary>キャッシュ日付.</summary>
	/// <remarks>
	/// The newest "date" among the rows of the table ("yyyy-mm-dd hh:mm:ss", compared as text),
	/// or InitialDate when no row has one. check.php skips the table when this is not older than
	/// the server date, and load.php receives it as "table_date".
	/// </remarks>
	public static string GetCashDate(Type type)
	{
		string date = null;
		switch (type) {
		case Type.Version:			date = newestDate(version,			r => r.Date); break;
		case Type.Skill:			date = newestDate(Skill,			r => r.Date); break;
		case Type.Weapon:			date = newestDate(weapon,			r => r.Date); break;
		case Type.Enemy:			date = newestDate(enemy,			r => r.Date); break;
		case Type.EnemyGroup:		date = newestDate(enemyGroup,		r => r.Date); break;
		case Type.EnemyLottery:		date = newestDate(enemyLottery,		r => r.Date); break;
		case Type.Trap:				date = newestDate(trap,				r => r.Date); break;
		case Type.TrapLottery:		date = newestDate(trapLottery,		r => r.Date); break;
		case Type.Dungeon:			date = newestDate(Dungeon,			r => r.Date); break;
		case Type.DungeonStage:		date = newestDate(dungeonStage,		r => r.Date); break;
		case Type.DungeonLottery:	date = newestDate(dungeonLottery,	r => r.Date); break;
		case Type.Item:				date = newestDate(Item,				r => r.Date); break;
		case Type.ItemLottery:		date = newestDate(itemLottery,		r => r.Date); break;
		case Type.ItemFusion:		date = newestDate(ItemFusion,		r => r.Date); break;
		case Type.RewardLottery:	date = newestDate(rewardLottery,	r => r.Date); break;
		case Type.Shop:				date = newestDate(shop,				r => r.Date); break;
		case Type.Crop:				date = newestDate(crop,				r => r.Date); break;
		case Type.Exp:				date = newestDate(exp,				r => r.Date); break;
		case Type.Costume:			date = newestDate(costume,			r => r.Date); break;
		case Type.Accessory:		date = newestDate(accessory,		r => r.Date); break;
		case Type.Fish:				date = newestDate(fish,				r => r.Date); break;
		case Type.FishLottery:		date = newestDate(fishLottery,		r => r.Date); break;
		case Type.Message:			date = newestDate(message,			r => r.Date); break;
		case Type.Fortune:			date = newestDate(fortune,			r => r.Date); break;
		case Type.Food:				date = newestDate(food,				r => r.Date); break;
		case Type.Guide:			date = newestDate(guide,			r => r.Date); break;
		case Type.Book:				date = newestDate(book,				r => r.Date); break;
		case Type.Distribution:		date = newestDate(Distribution,		r => r.Date); break;
		case Type.History:			date = newestDate(History,			r => r.Date); break;
		case Type.GuideBook:		date = newestDate(GuideBook,		r => r.Date); break;
		case Type.Gem:				date = newestDate(gem,				r => r.Date); break;
		case Type.LimitedEvent:		date = newestDate(LimitedEvent,		r => r.Date); break;
		case Type.LocalNotice:		date = newestDate(localNotice,		r => r.Date); break;
		case Type.Effect:			date = newestDate(Effect,			r => r.Date); break;
		case Type.Interior:			date = newestDate(interior,			r => r.Date); break;
		case Type.Gacha:			date = newestDate(gacha,			r => r.Date); break;
		case Type.Premium:			date = newestDate(premium,			r => r.Date); break;
		case Type.Sale:				date = newestDate(Sale,				r => r.Date); break;
		// Loginbonus and Quest rows carry no date, so those tables are always loaded in full.
		default:					break;
		}
		return string.IsNullOrEmpty(date) ? InitialDate : date;
	}

	/// <summary>最新の日付.</summary>
	private static string newestDate<T>(List<T> list, Func<T, string> dateOf)
	{
		string newest = null;
		if (list != null) {
			foreach (T record in list) {
				string date = dateOf(record);
				if (!string.IsNullOrEmpty(date) && (newest == null || string.CompareOrdinal(date, newest) > 0)) {
					newest = date;
				}
			}
		}
		return newest;
	}

	//========================================================================//
	//  追加                                                                  //
	//========================================================================//
	/// <summary>レコードの追加.</summary>
	/// <remarks>
	/// load.php sends only rows newer than the cached date, so a row whose key is already held
	/// replaces the old row in place; any other row is appended.
	/// </remarks>
	private static void addRecord<T>(List<T> list, T record, Predicate<T> isSame)
	{
		int index = list.FindIndex(isSame);
		if (index >= 0) {
			list[index] = record;
		} else {
			list.Add(record);
		}
	}

	public static void AddVersionRecord(MasterVersion r)				{ addRecord(version, r, v => v.Date == r.Date); }
	public static void AddSkillRecord(MasterSkill r)					{ addRecord(Skill, r, v => v.Id == r.Id); }
	public static void AddWeaponRecord(MasterWeapon r)					{ addRecord(weapon, r, v => v.Id == r.Id); }
	public static void AddEnemyRecord(MasterEnemy r)					{ addRecord(enemy, r, v => v.Id == r.Id); }
	public static void AddEnemyGroupRecord(MasterEnemyGroup r)			{ addRecord(enemyGroup, r, v => v.Id == r.Id); }
	public static void AddEnemyLotteryRecord(MasterEnemyLottery r)		{ addRecord(enemyLottery, r, v => v.Id == r.Id); }
	public static void AddTrapRecord(MasterTrap r)						{ addRecord(trap, r, v => v.Id == r.Id); }
	public static void AddTrapLotteryRecord(MasterTrapLottery r)		{ addRecord(trapLottery, r, v => v.Id == r.Id); }
	public static void AddDungeonRecord(MasterDungeon r)				{ addRecord(Dungeon, r, v => v.Id == r.Id); }
	public static void AddDungeonStageRecord(MasterDungeonStage r)		{ addRecord(dungeonStage, r, v => v.DungeonId == r.DungeonId && v.StageId == r.StageId); }
	public static void AddDungeonLotteryRecord(MasterDungeonLottery r)	{ addRecord(dungeonLottery, r, v => v.Id == r.Id); }
	public static void AddItemLotteryRecord(MasterItemLottery r)		{ addRecord(itemLottery, r, v => v.Id == r.Id); }
	public static void AddItemFusionRecord(MasterItemFusion r)			{ addRecord(ItemFusion, r, v => v.Id == r.Id); }
	public static void AddRewardLotteryRecord(MasterRewardLottery r)	{ addRecord(rewardLottery, r, v => v.Id == r.Id); }
	public static void AddShopRecord(MasterShop r)						{ addRecord(shop, r, v => v.Id == r.Id); }
	public static void AddCropRecord(MasterCrop r)						{ addRecord(crop, r, v => v.CropId == r.CropId && v.StageId == r.StageId); }
	public static void AddExpRecord(MasterExp r)						{ addRecord(exp, r, v => v.Id == r.Id && v.Level == r.Level); }
	public static void AddCostumeRecord(MasterCostume r)				{ addRecord(costume, r, v => v.Id == r.Id); }
	public static void AddAccessoryRecord(MasterAccessory r)			{ addRecord(accessory, r, v => v.Id == r.Id); }
	public static void AddFishRecord(MasterFish r)						{ addRecord(fish, r, v => v.FishId == r.FishId); }
	public static void AddFishLotteryRecord(MasterFishLottery r)		{ addRecord(fishLottery, r, v => v.Id == r.Id); }
	public static void AddLoginbonusRecord(MasterLoginbonus r)			{ addRecord(Loginbonus, r, v => v.Id == r.Id); }
	public static void AddQuestRecord(MasterQuest r)					{ addRecord(Quest, r, v => v.QuestId == r.QuestId); }
	public static void AddMessageRecord(MasterMessage r)				{ addRecord(message, r, v => v.Id == r.Id); }
	public static void AddFortuneRecord(MasterFortune r)				{ addRecord(fortune, r, v => v.FortuneId == r.FortuneId); }
	public static void AddFoodRecord(MasterFood r)						{ addRecord(food, r, v => v.FoodId == r.FoodId); }
	public static void AddGuideRecord(MasterGuide r)					{ addRecord(guide, r, v => v.Id == r.Id); }
	public static void AddDistributionRecord(MasterDistribution r)		{ addRecord(Distribution, r, v => v.Id == r.Id); }
	public static void AddHistoryRecord(MasterHistory r)				{ addRecord(History, r, v => v.HistoryId == r.HistoryId); }
	public static void AddGuideBookRecord(MasterGuideBook r)			{ addRecord(GuideBook, r, v => v.Id == r.Id); }
	public static void AddGemRecord(MasterGem r)						{ addRecord(gem, r, v => v.Id == r.Id); }
	public static void AddLimitedEventRecord(MasterLimitedEvent r)		{ addRecord(LimitedEvent, r, v => v.EventId == r.EventId); }
	public static void AddLocalNoticeRecord(MasterLocalNotice r)		{ addRecord(localNotice, r, v => v.NoticeId == r.NoticeId); }
	public static void AddEffectRecord(MasterEffect r)					{ addRecord(Effect, r, v => v.Id == r.Id); }
	public static void AddInteriorRecord(MasterInterior r)				{ addRecord(interior, r, v => v.ItemId == r.ItemId); }
	public static void AddGachaRecord(MasterGacha r)					{ addRecord(gacha, r, v => v.Id == r.Id); }
	public static void AddPremiumRecord(MasterPremium r)				{ addRecord(premium, r, v => v.PremiumId == r.PremiumId); }
	public static void AddSaleRecord(MasterSale r)						{ addRecord(Sale, r, v => v.SaleId == r.SaleId); }

	/// <summary>アイテムの追加.</summary>
	public static void AddItemRecord(MasterItem r)
	{
		MasterItem old;
		if (itemIndex.TryGetValue(r.Id, out old)) {
			int index = Item.IndexOf(old);
			if (index >= 0) {
				Item[index] = r;
			} else {
				Item.Add(r);
			}
		} else {
			Item.Add(r);
		}
		itemIndex[r.Id] = r;
	}

	/// <summary>本の追加.</summary>
	/// <remarks>A book already held takes the chapters of the new row (MasterBook.UpdateBook).</remarks>
	public static void AddBookRecord(MasterBook r)
	{
		MasterBook old = book.Find(v => v.BookId == r.BookId);
		if (old != null) {
			old.UpdateBook(r);
		} else {
			book.Add(r);
		}
	}

	/// <summary>セールの削除.</summary>
	/// <remarks>Removes the held sale with the same sale id, before the new rows are added.</remarks>
	public static void DelSaleRecord(MasterSale r)
	{
		if (r != null) {
			Sale.RemoveAll(v => v.SaleId == r.SaleId);
		}
	}

	//========================================================================//
	//  取得                                                                  //
	//========================================================================//
	public static MasterSkill GetSkillRecord(uint id)				{ return Skill.Find(r => r.Id == id); }
	public static MasterWeapon GetWeaponRecord(uint id)				{ return weapon.Find(r => r.Id == id); }
	public static MasterEnemy GetEnemyRecord(uint id)				{ return enemy.Find(r => r.Id == id); }
	public static MasterEnemyGroup GetEnemyGroupRecord(uint id)		{ return enemyGroup.Find(r => r.Id == id); }
	public static MasterTrap GetTrapRecord(uint id)					{ return trap.Find(r => r.Id == id); }
	public static MasterCostume GetCostumeRecord(uint id)			{ return costume.Find(r => r.Id == id); }
	public static MasterAccessory GetAccessoryRecord(uint id)		{ return accessory.Find(r => r.Id == id); }
	public static MasterFish GetFishRecord(uint fishId)				{ return fish.Find(r => r.FishId == fishId); }
	public static MasterQuest GetQuestRecord(uint questId)			{ return Quest.Find(r => r.QuestId == questId); }
	public static MasterFood GetFoodRecord(uint foodId)				{ return food.Find(r => r.FoodId == foodId); }
	public static MasterGuide GetGuideRecord(uint id)				{ return guide.Find(r => r.Id == id); }
	public static MasterBook GetBookRecord(uint bookId)				{ return book.Find(r => r.BookId == bookId); }
	public static MasterInterior GetInteriorRecord(uint itemId)		{ return interior.Find(r => r.ItemId == itemId); }
	public static MasterGacha GetGachaRecord(uint id)				{ return gacha.Find(r => r.Id == id); }
	public static MasterGacha GetGachaRecord(Predicate<MasterGacha> match)	{ return gacha.Find(match); }

	/// <summary>アイテム取得.</summary>
	public static MasterItem GetItemRecord(uint id)
	{
		MasterItem record;
		return itemIndex.TryGetValue(id, out record) ? record : null;
	}

	/// <summary>ダンジョン取得.</summary>
	/// <remarks>A dungeon is found by the area it takes place in.</remarks>
	public static MasterDungeon GetDungeonRecord(AreaName area)		{ return Dungeon.Find(r => r.Area == area); }

	/// <summary>ダンジョンステージ取得.</summary>
	public static MasterDungeonStage GetDungeonStageRecord(uint dungeonId, uint stageId)
	{
		return dungeonStage.Find(r => r.DungeonId == dungeonId && r.StageId == stageId);
	}

	/// <summary>ダンジョン抽選取得.</summary>
	/// <remarks>By the element id, the one kept as the result of GetDungeonLotteryResult.</remarks>
	public static MasterDungeonLottery GetDungeonLotteryRecord(uint id)	{ return dungeonLottery.Find(r => r.Id == id); }

	/// <summary>作物取得.</summary>
	public static MasterCrop GetCropRecord(uint cropId, uint stageId)
	{
		return crop.Find(r => r.CropId == cropId && r.StageId == stageId);
	}

	/// <summary>作物の全ステージ.</summary>
	/// <returns>The stages of the crop in stage order; empty when none.</returns>
	public static List<MasterCrop> GetCropRecords(uint cropId)
	{
		List<MasterCrop> list = crop.FindAll(r => r.CropId == cropId);
		list.Sort((a, b) => a.StageId.CompareTo(b.StageId));
		return list;
	}

	/// <summary>配布物取得.</summary>
	public static List<MasterDistribution> GetDistributionRecords(uint categoryId)
	{
		return Distribution.FindAll(r => r.CategoryId == categoryId);
	}

	/// <summary>ショップ取得.</summary>
	/// <returns>Every offer of the shop number, in table order; empty when none.</returns>
	public static List<MasterShop> GetShopRecords(uint shopNo)
	{
		return shop.FindAll(r => r.ShopNo == shopNo);
	}

	/// <summary>ショップレコード検索.</summary>
	public static MasterShop FindMasterShop(uint id)				{ return shop.Find(r => r.Id == id); }

	/// <summary>途中帰宅ボーナス.</summary>
	public static List<MasterLoginbonus> OfflineList
	{
		get { return Loginbonus.FindAll(r => r.Type == MasterLoginbonus.TypeLogin.Offline); }
	}

	/// <summary>エフェクト名.</summary>
	/// <returns>The name of the effect record, or null for 0 or an unknown id.</returns>
	public static string GetEffectName(uint id)
	{
		if (id != 0) {
			MasterEffect record = Effect.Find(r => r.Id == id);
			if (record != null) {
				return record.Name;
			}
		}
		return null;
	}

	/// <summary>インテリアのプレハブ名.</summary>
	public static string GetInteriorName(uint itemId)
	{
		MasterInterior record = GetInteriorRecord(itemId);
		return (record != null) ? record.PrefabName : null;
	}

	/// <summary>プレミアムチケットか.</summary>
	/// <remarks>An item is premium when a premium row names it as its ticket.</remarks>
	public static bool IsPremium(uint itemId)
	{
		return (itemId != 0 && premium.Exists(r => r.TicketId == itemId));
	}

	/// <summary>開催中の期間限定イベント.</summary>
	/// <remarks>
	/// The first event whose active period (beg_date to end_date) holds now, or null; callers test
	/// IsHoldingPeriod themselves for the narrower holding period.
	/// </remarks>
	public static MasterLimitedEvent GetLimitedEventRecord()
	{
		return LimitedEvent.Find(r => r.IsActiveDate);
	}

	/// <summary>お知らせ検索.</summary>
	public static MasterLocalNotice GetNoticeRecord(Predicate<MasterLocalNotice> match)
	{
		return localNotice.Find(match);
	}

	/// <summary>直近のお知らせ.</summary>
	/// <remarks>
	/// Of the notices of the category that have not ended yet, the one that begins first; null
	/// when there is none.
	/// </remarks>
	public static MasterLocalNotice GetNoticeRecord(MasterLocalNotice.CategoryType category)
	{
		string now = (GameSystem.Instance != null) ? GameSystem.Instance.NowDateString : GameSystem.Date2String(DateTime.Now);
		MasterLocalNotice ret = null;
		foreach (MasterLocalNotice r in localNotice) {
			if (r.GetCategory != category) {
				continue;
			}
			if (string.IsNullOrEmpty(r.BegDate) || string.IsNullOrEmpty(r.EndDate) || r.EndDate.CompareTo(now) <= 0) {
				continue;
			}
			if (ret == null || r.BegDate.CompareTo(ret.BegDate) < 0) {
				ret = r;
			}
		}
		return ret;
	}

	/// <summary>大人向けのおみくじ.</summary>
	public static MasterFortune GetRandomAdult()	{ return pickRandom(fortune.FindAll(r => r.IsAdult)); }

	/// <summary>子供向けのおみくじ.</summary>
	public static MasterFortune GetRandomChild()	{ return pickRandom(fortune.FindAll(r => r.IsChild)); }

	/// <summary>メッセージ変換.</summary>
	/// <remarks>
	/// The rows of the keyword whose conditions (time, weather, season, speaker, listener) hold
	/// for the conversation; one of them is picked at random, null when none holds.
	/// </remarks>
	public static MasterMessage FindMatchMessage(string key, ConvertMessage conv)
	{
		if (string.IsNullOrEmpty(key) || conv == null) {
			return null;
		}
		return pickRandom(message.FindAll(r => r.Key == key && conv.TestCondition(r)));
	}

	/// <summary>無作為に1つ選ぶ.</summary>
	private static T pickRandom<T>(List<T> list) where T : class
	{
		if (list == null || list.Count == 0) {
			return null;
		}
		return list[UnityUtility.RangeRandom(0, list.Count)];
	}

	//========================================================================//
	//  経験値                                                                //
	//========================================================================//
	/// <summary>経験値テーブル取得.</summary>
	/// <remarks>NextExp of the row is the experience needed from level to level + 1.</remarks>
	public static MasterExp GetExpRecord(uint id, int level)
	{
		return exp.Find(r => r.Id == id && r.Level == level);
	}

	/// <summary>レベル到達に必要な累計経験値.</summary>
	/// <remarks>Sum of NextExp from level 1 up to level - 1; levels without a row add nothing.</remarks>
	public static int GetExpFromLevel(uint id, int level)
	{
		int total = 0;
		for (int i = 1; i < level; i++) {
			MasterExp record = GetExpRecord(id, i);
			if (record != null) {
				total += record.NextExp;
			}
		}
		return total;
	}

	/// <summary>累計経験値からレベル.</summary>
	/// <remarks>
	/// Starts at level 1 and goes up while the accumulated experience covers NextExp of the level,
	/// never past levelMax; a level without a row stops the climb.
	/// </remarks>
	public static int GetLevelFromExp(uint id, int totalExp, int levelMax)
	{
		int level = 1;
		int need = 0;
		while (level < levelMax) {
			MasterExp record = GetExpRecord(id, level);
			if (record == null) {
				break;
			}
			need += record.NextExp;
			if (totalExp < need) {
				break;
			}
			level++;
		}
		return level;
	}

	//========================================================================//
	//  抽選                                                                  //
	//========================================================================//
	/// <summary>重み付き抽選.</summary>
	/// <remarks>
	/// Each candidate is drawn in proportion to its weight ("wait" of the lottery rows); a weight
	/// of 0 is never drawn, and with no weight at all the result is null.
	/// </remarks>
	private static T drawLottery<T>(List<T> candidates, Func<T, int> weightOf) where T : class
	{
		int total = 0;
		foreach (T c in candidates) {
			total += weightOf(c);
		}
		if (total <= 0) {
			return null;
		}
		int value = UnityUtility.RangeRandom(0, total);
		foreach (T c in candidates) {
			int w = weightOf(c);
			if (value < w) {
				return c;
			}
			value -= w;
		}
		return null;
	}

	/// <summary>国レベル・完了クエスト・季節の条件.</summary>
	private static bool testLotteryCondition(int countryLevel, uint finishedQuestId, GameDate.Season season, bool fomosOk)
	{
		if (countryLevel > WorldData.SaveData.CurrentCountryLevel) {
			return false;
		}
		if (finishedQuestId != 0) {
			HumanData player = WorldData.PlayerData;
			if (player == null || !player.IsCompletedQuest(finishedQuestId, false)) {
				return false;
			}
		}
		return WorldData.SaveData.Today.IsMatchLotterySeason(season, fomosOk);
	}

	/// <summary>アイテム抽選.</summary>
	/// <param name="lotteryId">抽選 id.</param>
	/// <param name="fomosOk">Passed to GameDate.IsMatchLotterySeason: special-day rows may also be drawn in a Fomos area.</param>
	/// <returns>The drawn row, or null when no row of the lottery passes.</returns>
	public static MasterItemLottery GetItemLotteryResult(uint lotteryId, bool fomosOk = false)
	{
		return drawLottery(itemLottery.FindAll(r => r.LotteryId == lotteryId
			&& testLotteryCondition(r.CountryLevel, r.FinishedQuestId, r.Season, fomosOk)), r => r.Wait);
	}

	/// <summary>釣り抽選.</summary>
	public static MasterFishLottery GetFishLotteryResult(uint lotteryId, MasterFishLottery.LotteryAttribute attribute)
	{
		return drawLottery(fishLottery.FindAll(r => r.LotteryId == lotteryId && r.Attribute == attribute
			&& testLotteryCondition(r.CountryLevel, r.FinishedQuestId, r.Season, false)), r => r.Wait);
	}

	/// <summary>敵抽選.</summary>
	public static MasterEnemyLottery GetEnemyLotteryResult(uint lotteryId, HumanData hd)
	{
		return drawLottery(enemyLottery.FindAll(r => r.LotteryId == lotteryId && r.TestLottery(hd)), r => r.Wait);
	}

	/// <summary>報酬抽選.</summary>
	/// <param name="isImu">An Imu takes part, which lets the Imu-only rows be drawn.</param>
	public static MasterRewardLottery GetRewardLotteryResult(uint lotteryId, HumanData hd, bool isImu = false)
	{
		return drawLottery(rewardLottery.FindAll(r => r.LotteryId == lotteryId && r.TestLottery(hd, isImu)), r => r.Wait);
	}

	/// <summary>罠抽選.</summary>
	public static MasterTrapLottery GetTrapLotteryResult(uint lotteryId)
	{
		return drawLottery(trapLottery.FindAll(r => r.LotteryId == lotteryId), r => r.Wait);
	}

	/// <summary>次ステージ抽選.</summary>
	public static MasterDungeonLottery GetDungeonLotteryResult(uint lotteryId, PartyManager.PartyData pd)
	{
		return drawLottery(dungeonLottery.FindAll(r => r.LotteryId == lotteryId && r.TestLottery(pd)), r => r.Wait);
	}
}
