/*
 * Defines the shop license enum with its warning texts, and the shop row class that describes one
 * purchasable entry. MasterShop is filled from server JSON or from the binary cache. It keeps
 * enum-like columns as raw strings that are parsed on each read, and it lazily resolves its item,
 * weapon, skill and date range. Price, RatePrice, IsSpecialPrice and GetSpecialPurchasedAndLimit
 * all go through masterSale, which searches Master.Sale and the user's purchase counts on every
 * call, so a sale stops applying once its limit is used up.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

/// <summary>
/// ショップ制限ライセンス種別
/// </summary>
/// <remarks>
/// この値は日字ライセンスカラムで利用される。
/// 追加した場合は、日字ライセンスカラムの仕様も変更すること。
/// </remarks>
public enum ShopLicense
{
	/// <summary>
	/// Values are numbered implicitly from 0 in declaration order, so inserting or reordering
	/// members changes the number behind every later name.
	/// </summary>
	None = 0,			// ライセンス制限がない。
	OnlyKnight,			// 騎士のみ購入可能
	OnlyStriker,		// 戦士のみ購入可能
	OnlyGunner,			// 銃士のみ購入可能
	OnlyFarmer,			// 農家のみ購入可能
	DisableTraveler,	// 旅人は購入不可
	DisableChild,		// 子供は購入不可
	DisableAdult,		// 大人は購入不可
	OnlyPlayer,			// プレイヤーは購入可能
	OnlyAdultPC,		// 大人PCは購入可能
	OnlyChildPC,		// 子供PCは購入可能
}

public static class ShopLicenseExt
{
	/// <summary>
	/// Returns the localized warning for each restricted license; None, and any value without a
	/// case, give null.
	/// </summary>
	public static string GetWarningText( this ShopLicense self )
	{
		switch( self )
		{
		case ShopLicense.OnlyKnight:		return SystemText.ShopLicenseOnlyKnight.GetText();		// 騎士のみ購入可能
		case ShopLicense.OnlyStriker:		return SystemText.ShopLicenseOnlyStriker.GetText();		// 戦士のみ購入可能
		case ShopLicense.OnlyGunner:		return SystemText.ShopLicenseOnlyGunner.GetText();		// 銃士のみ購入可能
		case ShopLicense.OnlyFarmer:		return SystemText.ShopLicenseOnlyFarmer.GetText();		// 農家のみ購入可能
		case ShopLicense.DisableTraveler:	return SystemText.ShopLicenseDisableTraveler.GetText();	// 旅人は購入不可
		case ShopLicense.DisableChild:		return SystemText.ShopLicenseDisableChild.GetText();	// 子供は購入不可
		case ShopLicense.DisableAdult:		return SystemText.ShopLicenseDisableAdult.GetText();	// 大人は購入不可
		case ShopLicense.OnlyPlayer:		return SystemText.ShopLicenseOnlyPlayer.GetText();		// プレイヤーのみ購入可能
		case ShopLicense.OnlyAdultPC:		return SystemText.ShopLicenseOnlyAdultPC.GetText();		// 大人PCのみ購入可能
		case ShopLicense.OnlyChildPC:		return SystemText.ShopLicenseOnlyChildPC.GetText();		// 子供PCのみ購入可能
		}
		return null;
	}
}

//------------------------------------
// ショップマスタ
// 表示物のIDは、各々テーブルで取得するのが正攻法だが、重くなるくらいならデータベースで保持すべし。
// master_shopは全プラットフォーム統一仕様(マスタシート上ではCJKと記載があるカラムが該当。)
//------------------------------------
[Serializable]
public class MasterShop : ISerializable
{
	private uint		id;
	/// <summary>
	/// Kept as the raw column text. ArticleType parses it on every read, so IsItem, Item, Name and
	/// the other article checks each parse it again.
	/// </summary>
	private string		articleType;
	private uint		articleId;
	private uint		num;
	private uint		materialItemId_1;
	private uint		materialNum_1;
	private uint		materialItemId_2;
	private uint		materialNum_2;
	private byte		shopNo;	
	private byte		tab;	
	private uint		price;		
	private string		currency;
	private string		startDate;
	private string		endDate;

	/// <summary>
	/// Built lazily by Range and not serialized, so a loaded record rebuilds it from startDate and
	/// endDate.
	/// </summary>
	[NonSerialized] private RealRange	range;

	private int			countryLevel;
	private uint		finishedQuestId;
	private string		season;
	private string		license;
	private uint 		bonusLotteryId;
	private string		date;

	/// <summary>
	/// Lookups cached by Item, Weapon and Skill. They are left out of serialization and resolved
	/// from Master again after loading.
	/// </summary>
	[NonSerialized] private MasterItem			item;
	[NonSerialized] private MasterWeapon		weapon;
	[NonSerialized] private MasterSkill			skill;

	// JSONの内容をデータベースに格納
	public MasterShop( Dictionary< string , object > json )
	{
		// Missing keys give 0 or null. A present numeric value must parse, so a shop_no or tab
		// above 255 throws for the byte fields.
		id               = (!json.ContainsKey("id"                ))? 0			: uint.Parse(  (string)json["id"                ] );
		articleType      = (!json.ContainsKey("article_type"      ))? null		: (string)json["article_type"];
		articleId        = (!json.ContainsKey("article_id"        ))? 0			: uint.Parse(  (string)json["article_id"        ] );
		num              = (!json.ContainsKey("num"               ))? 0			: uint.Parse(  (string)json["num"               ] );
		materialItemId_1 = (!json.ContainsKey("material_item_id_1"))? 0			: uint.Parse(  (string)json["material_item_id_1"] );
		materialNum_1    = (!json.ContainsKey("material_num_1"    ))? 0			: uint.Parse(  (string)json["material_num_1"    ] );
		materialItemId_2 = (!json.ContainsKey("material_item_id_2"))? 0			: uint.Parse(  (string)json["material_item_id_2"] );
		materialNum_2    = (!json.ContainsKey("material_num_2"    ))? 0			: uint.Parse(  (string)json["material_num_2"    ] );
		shopNo           = (!json.ContainsKey("shop_no"           ))? (byte)0	: byte.Parse( (string)json["shop_no"            ] );
		tab              = (!json.ContainsKey("tab"               ))? (byte)0	: byte.Parse( (string)json["tab"                ] );
		price            = (!json.ContainsKey("price"             ))? 0			: uint.Parse(  (string)json["price"             ] );
		currency         = (!json.ContainsKey("currency"          ))? null		: (string)json["currency"];
		startDate        = (!json.ContainsKey("start_date"        ))? null		: (string)json["start_date"];
		endDate          = (!json.ContainsKey("end_date"          ))? null		: (string)json["end_date"];
		countryLevel     = (!json.ContainsKey("country_level"     ))? 0			: int.Parse(  (string)json["country_level"     ] );
		finishedQuestId  = (!json.ContainsKey("finished_quest_id" ))? 0			: uint.Parse(  (string)json["finished_quest_id" ] );
		season           = (!json.ContainsKey("season"            ))? null		: (string)json["season"];
		license          = (!json.ContainsKey("license"           ))? null		: (string)json["license"];
		bonusLotteryId   = (!json.ContainsKey("bonus_lottery"     ))? 0			: uint.Parse(  (string)json["bonus_lottery"     ] );
		date             = (!json.ContainsKey("date"              ))? null		: (string)json["date"];
	}

	// Save core
	public MasterShop( SerializationInfo info , StreamingContext context )
	{
		// Keys match the JSON names and GetObjectData; each field falls back to its default on its
		// own when its key is absent.
		try{ id               = ( uint		)info.GetValue("id"					, typeof( uint		) ); }catch(SerializationException e){ id              = 0;	 }
		try{ articleType      = ( string	)info.GetValue("article_type"		, typeof( string	) ); }catch(SerializationException e){ articleType     = null;	 }
		try{ articleId        = ( uint		)info.GetValue("article_id"			, typeof( uint		) ); }catch(SerializationException e){ articleId       = 0;	 }
		try{ num              = ( uint		)info.GetValue("num"				, typeof( uint		) ); }catch(SerializationException e){ num             = 0;	 }
		try{ materialItemId_1 = ( uint		)info.GetValue("material_item_id_1"	, typeof( uint		) ); }catch(SerializationException e){ materialItemId_1 = 0;	 }
		try{ materialNum_1    = ( uint		)info.GetValue("material_num_1"		, typeof( uint		) ); }catch(SerializationException e){ materialNum_1    = 0;	 }
		try{ materialItemId_2 = ( uint		)info.GetValue("material_item_id_2"	, typeof( uint		) ); }catch(SerializationException e){ materialItemId_2 = 0;	 }
		try{ materialNum_2    = ( uint		)info.GetValue("material_num_2"		, typeof( uint		) ); }catch(SerializationException e){ materialNum_2    = 0;	 }
		try{ shopNo           = ( byte		)info.GetValue("shop_no"			, typeof( byte		) ); }catch(SerializationException e){ shopNo           = 0;	 }
		try{ tab              = ( byte		)info.GetValue("tab"				, typeof( byte		) ); }catch(SerializationException e){ tab              = 0;	 }
		try{ price            = ( uint		)info.GetValue("price"				, typeof( uint		) ); }catch(SerializationException e){ price            = 0;	 }
		try{ currency         = ( string	)info.GetValue("currency"			, typeof( string	) ); }catch(SerializationException e){ currency         = null;	 }
		try{ startDate        = ( string	)info.GetValue("start_date"			, typeof( string	) ); }catch(SerializationException e){ startDate        = null;	 }
		try{ endDate          = ( string	)info.GetValue("end_date"			, typeof( string	) ); }catch(SerializationException e){ endDate          = null;	 }
		try{ countryLevel     = ( int		)info.GetValue("country_level"		, typeof( int		) ); }catch(SerializationException e){ countryLevel     = 0;	 }
		try{ finishedQuestId  = ( uint		)info.GetValue("finished_quest_id"	, typeof( uint		) ); }catch(SerializationException e){ finishedQuestId  = 0;	 }
		try{ season           = ( string	)info.GetValue("season"				, typeof( string	) ); }catch(SerializationException e){ season           = null;	 }
		try{ license          = ( string	)info.GetValue("license"			, typeof( string	) ); }catch(SerializationException e){ license          = null;	 }
		try{ bonusLotteryId   = ( uint		)info.GetValue("bonus_lottery"		, typeof( uint		) ); }catch(SerializationException e){ bonusLotteryId   = 0;	 }
		try{ date             = ( string	)info.GetValue("date"				, typeof( string	) ); }catch(SerializationException e){ date             = null;	 }
	}

	public uint		Id
	{
		get{ return id; }
	}
	public ArticleType ArticleType
	{
		get{ return EnumUtility.Parse< ArticleType >(articleType); }
	}
	public bool		IsItem
	{
		get{ return ArticleType == ArticleType.Item; }
	}
	public bool		IsWeapon
	{
		get{ return ArticleType == ArticleType.Weapon; }
	}
	public bool		IsSkill
	{
		get{ return ArticleType == ArticleType.Skill; }
	}
	public uint		ArticleId
	{
		get{ return articleId; }
	}
	/// <summary>
	/// The stored uint is cast to int unchecked, so a value above int.MaxValue reads as negative.
	/// </summary>
	public int		Num
	{
		get{ return (int)num; }
	}
	public uint		MaterialItemId_1
	{
		get{ return materialItemId_1; }
	}
	public int		MaterialNum_1
	{
		get{ return (int)materialNum_1; }
	}
	public uint		MaterialItemId_2
	{
		get{ return materialItemId_2; }
	}
	public int		MaterialNum_2
	{
		get{ return (int)materialNum_2; }
	}
	public byte		ShopNo
	{
		get { return shopNo; }
	}
	public byte		Tab
	{
		get{ return tab; }
	}
	/// <summary>
	/// A sale price replaces the base price whenever masterSale yields one, even if it is not
	/// lower; otherwise price is returned.
	/// </summary>
	public int		Price
	{
		get
		{
			var special = specialPrice;
			if( special != 0 )
				return special;

			return (int)price;
		}
	}
	/// <summary>
	/// The discount percentage is truncated toward zero: a sale of 750 against a price of 1000
	/// gives (1 - 0.75) * 100 = 25. No sale, or a sale price at or above price (including a price
	/// of 0), gives 0.
	/// </summary>
	public int		RatePrice
	{
		get
		{
			var special = specialPrice;
			if( special != 0 )
			{
				var current = (int)price;
				if( special < current )
					return (int)((1f-(float)special/(float)current)*100f);
			}

			return 0;
		}
	}
	/// <summary>
	/// True whenever a sale row applies, whether or not its price is lower.
	/// </summary>
	public bool		IsSpecialPrice
	{
		get
		{
			var special = specialPrice;
			if( special != 0 )
				return true;

			return false;
		}
	}

	// セールレコード
	private MasterSale masterSale
	{
		// Recomputed on each read with no cache, so a sale drops out as soon as User.CountSale
		// reaches its LimitCount.
		get
		{
			// A sale can apply only to gem-priced items whose MasterItem has IsCharges set, and
			// only while UserSale.IsEnableSale holds; every other entry returns null.
			if( UserSale.IsEnableSale
			 && IsItem
			 && Currency == CurrencyUnit.Gem )
			{
				var item = Item;
				if( item != null
				 && item.IsCharges )
				{
					var list = Master.Sale;
					if( list != null
					 && list.Count > 0 )
					{
						// list.Count + 1 marks that nothing is chosen yet; any value at or above
						// list.Count fails the index checks below.
						int choice = list.Count+1;
						for( int i = 0 ; i < list.Count ; i++ )
						{
							if( list[i].MasterShopId == id )
							{
								int count = User.CountSale( list[i].SaleId );
								if( list[i].LimitCount > count )
								{
									// Among rows for this shop id that still have purchases left,
									// the lowest SaleId wins, and a later equal SaleId replaces an
									// earlier one. Example: SaleId 5 (limit 3, bought 1) and
									// SaleId 2 (limit 1, bought 1); SaleId 2 is used up, so SaleId
									// 5 is chosen.
									if( choice < list.Count && list[i].SaleId > list[choice].SaleId )
										continue;
									choice = i;
								}
							}
						}
						
						if( choice < list.Count )
						{
							return list[choice];
						}
					}
				}
			}
			return null;
		}
	}
	
	private int		specialPrice
	{
		get
		{
			var sale = masterSale;
			// 0 stands for no sale in the properties above, so a sale whose LimitPrice is 0
			// behaves as if it were absent.
			if( sale != null )
					return (int)sale.LimitPrice;
			return 0;
		}
	}
	
	/// <summary>
	/// Outputs the purchased count and limit of the sale that masterSale picks and returns true;
	/// with no applicable sale, both outputs are 0 and it returns false.
	/// </summary>
	public bool GetSpecialPurchasedAndLimit( out int spPurchased , out int spLimit )
	{
		var sale = masterSale;
		if( sale != null )
		{
			spPurchased = User.CountSale( sale.SaleId );
			spLimit     = (int)sale.LimitCount;
			return true;
		}
		
		spPurchased = 0;
		spLimit     = 0;
		return false;
	}

	public CurrencyUnit Currency
	{
		// Parsed from the raw currency text on each read; masterSale, IsAdCurrency, IsGemCurrency
		// and IsChargesPay all go through it.
		get{ return EnumUtility.Parse< CurrencyUnit >(currency); }
	}
	public bool IsAdCurrency
	{
		get { return Currency == CurrencyUnit.Ad ? true : false; }
	}
	public bool IsGemCurrency
	{
		get { return Currency == CurrencyUnit.Gem ? true : false; }
	}
	public bool IsChargesPay
	{
		get
		{
			// True for Ad and Gem; every other currency value gives false.
			switch( Currency )
			{
			case CurrencyUnit.Ad:
			case CurrencyUnit.Gem:
				return true;
			}
			return false;
		}
	}

	public string		StartDate
	{
		get{ return startDate; }
	}
	public string		EndDate
	{
		get{ return endDate; }
	}
	public RealRange Range
	{
		get
		{
			// Built only when both dates are non-empty. Otherwise Range stays null and the check
			// repeats on every read.
			if( range == null && ! string.IsNullOrEmpty(startDate) && ! string.IsNullOrEmpty(endDate) )
			{
				range = new RealRange( startDate , endDate );
			}
			return range;
		}
	}

	public int CountryLevel
	{
		get { return countryLevel; }
	}

	public uint FinishedQuestId
	{
		get { return finishedQuestId; }
	}

	public GameDate.Season Season
	{
		get { return EnumUtility.Parse< GameDate.Season >( season ); }
	}
	
	public ShopLicense License
	{
		get{ return EnumUtility.Parse< ShopLicense >(license); }
	}	

	public uint BonusLotteryId
	{
		get { return bonusLotteryId; }
	}

	public bool IsEnableBonus
	{
		// A bonus_lottery of 0, which is also the default when the key is missing, means no bonus.
		get { return bonusLotteryId != 0 ? true : false ; }
	}

	public string		Date
	{
		get{ return date; }
	}

	public MasterItem		 Item
	{
		get
		{
			// Returns null for non-item rows without touching the cache. A failed lookup leaves
			// item null, so it is retried on the next read.
			if( ArticleType == ArticleType.Item )
			{
				if( item == null )
					item = Master.GetItemRecord( articleId );
				return item;
			}
			return null;
		}
	}
	
	public MasterWeapon		 Weapon
	{
		get
		{
			if( ArticleType == ArticleType.Weapon )
			{
				if( weapon == null )
					weapon = Master.GetWeaponRecord( articleId );
				return weapon;
			}
			return null;
		}
	}
	
	public MasterSkill		 Skill
	{
		get
		{
			if( ArticleType == ArticleType.Skill )
			{
				if( skill == null )
					skill = Master.GetSkillRecord( articleId );
				return skill;
			}
			return null;
		}
	}

	public string Name
	{
		get
		{
			// Name and Rarity both delegate to whichever article the type names; other types, or a
			// failed lookup, fall through to null or 0.
			switch( ArticleType )
			{
			case ArticleType.Item:		if( Item   != null ) return Item.Name;		break;
			case ArticleType.Weapon:	if( Weapon != null ) return Weapon.Name;	break;
			case ArticleType.Skill:		if( Skill  != null ) return Skill.Name;		break;
			}
			return null;
		}
	}

	public int Rarity
	{
		get
		{
			switch( ArticleType )
			{
			case ArticleType.Item:		if( Item   != null ) return Item.Rarity;	break;
			case ArticleType.Weapon:	if( Weapon != null ) return Weapon.Rarity;	break;
			case ArticleType.Skill:		if( Skill  != null ) return Skill.Rarity;	break;
			}
			return 0;
		}
	}

	public void GetObjectData( SerializationInfo info , StreamingContext context )
	{
		// Every key here must equal the one read back in the serialization constructor; the
		// NonSerialized caches are left out and rebuilt lazily.
		info.AddValue("id"					, id				, typeof(uint));
		info.AddValue("article_type"		, articleType		, typeof(string));
		info.AddValue("article_id"			, articleId			, typeof(uint));
		info.AddValue("num"					, num				, typeof(uint));
		info.AddValue("material_item_id_1"	, materialItemId_1	, typeof(uint));
		info.AddValue("material_num_1"		, materialNum_1		, typeof(uint));
		info.AddValue("material_item_id_2"	, materialItemId_2	, typeof(uint));
		info.AddValue("material_num_2"		, materialNum_2		, typeof(uint));
		info.AddValue("shop_no"				, shopNo			, typeof(byte));
		info.AddValue("tab"					, tab				, typeof(byte));
		info.AddValue("price"				, price				, typeof(uint));
		info.AddValue("currency"			, currency			, typeof(string));
		info.AddValue("start_date"			, startDate			, typeof(string));
		info.AddValue("end_date"			, endDate			, typeof(string));
		info.AddValue("country_level"		, countryLevel		, typeof(int));
		info.AddValue("finished_quest_id"	, finishedQuestId	, typeof(uint));
		info.AddValue("season"				, season			, typeof(string));
		info.AddValue("license"				, license			, typeof(string));
		info.AddValue("bonus_lottery"		, bonusLotteryId	, typeof(uint));
		info.AddValue("date"				, date				, typeof(string));
	}
}
