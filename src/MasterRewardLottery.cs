/*
 * Holds one reward lottery row and decides whether it applies to a given character. Rows are built
 * either from a server JSON map or, through ISerializable, from the binary cache that
 * GetObjectData writes under the same key names. The flag word packs six conditions, which the Is
 * properties read. TestLottery checks all of them through testFlag, which rejects the row as soon
 * as one condition fails.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

/// <summary>
/// 報酬くじ：みるくなど
/// </summary>
[Serializable]
public class MasterRewardLottery : ISerializable
{
	private uint id;
	private uint lotteryId;
	private ushort wait;
	private ArticleType articleType;
	private uint articleId;
	private ushort num;
	/// <summary>
	/// A bit set read by the Is properties below: 0x0001 limited event, 0x0002 imu, 0x0004 adult
	/// non-traveler, 0x0008 slash, 0x0010 blow, 0x0020 shoot. Several bits can be set at once; for
	/// example, 0x0012 sets both IsImu and IsWeaponBlow.
	/// </summary>
	private uint flag;

	private string date;

	// JSONの内容をデータベースに格納
	public MasterRewardLottery( Dictionary< string , object > json )
	{
		// Each key is optional and falls back to 0, ArticleType.Item or null. A present value must
		// be a string, and one that does not parse throws and aborts the row; a wait above 65535
		// is one example, since it overflows the ushort.
		id          = (! json.ContainsKey("id"          )) ? 0                           : uint.Parse(  (string)json["id"          ]);
		lotteryId   = (! json.ContainsKey("lottery_id"  )) ? 0                           : uint.Parse(  (string)json["lottery_id"  ]);
		wait        = (! json.ContainsKey("wait"        )) ? (ushort)0                   : ushort.Parse((string)json["wait"        ]);
		articleType = (! json.ContainsKey("article_type")) ? global::ArticleType.Item    : EnumUtility.Parse< ArticleType >( (string)json["article_type"]);
		articleId   = (! json.ContainsKey("article_id"  )) ? 0                           : uint.Parse(  (string)json["article_id"  ]);
		num         = (! json.ContainsKey("num"         )) ? (ushort)0                   : ushort.Parse((string)json["num"         ]);
		flag        = (! json.ContainsKey("flag"        )) ? 0                           : uint.Parse(  (string)json["flag"        ]);
		date        = (! json.ContainsKey("date"        )) ? null                        : (string)json["date"];
	}

	// Save core
	public MasterRewardLottery( SerializationInfo info , StreamingContext context )
	{
		// Each field is read in its own try, so a key absent from the stored data only resets that
		// field to its default instead of failing the whole record.
		try{
		id		    = ( uint )info.GetValue("id", typeof( uint ) );
		}catch(SerializationException e){
		id = 0;
		}
		try{
		lotteryId   = ( uint )info.GetValue("lottery_id", typeof( uint ) );
		}catch(SerializationException e){
		lotteryId = 0;
		}
		try{
		wait        = ( ushort )info.GetValue("wait", typeof( ushort ) );
		}catch(SerializationException e){
		wait = 0;
		}
		try{
	    // The enum is stored as its ToString text, so it is read back with GetString and parsed
	    // rather than read as a typed value.
	    articleType = EnumUtility.Parse< ArticleType >( info.GetString("article_type") );
		}catch(SerializationException e){
		articleType = global::ArticleType.Item;
		}
		try{
	    articleId   = ( uint )info.GetValue("article_id", typeof( uint ) );
		}catch(SerializationException e){
		articleId = 0;
		}
		try{
		num         = ( ushort )info.GetValue("num", typeof( ushort ) );
		}catch(SerializationException e){
		num = 0;
		}
		try{
		flag        = ( uint )info.GetValue("flag", typeof( uint ) );
		}catch(SerializationException e){
		flag = 0;
		}
		try{
	    date        = ( string )info.GetValue("date", typeof( string ) );
		}catch(SerializationException e){
		date = null;
		}
	}

	/// <summary>
	/// Id.
	/// </summary>
	public uint  Id{
		get{ return id; }
	}
	/// <summary>
	/// Lottery identifier.
	/// </summary>
	public uint  LotteryId{
		get{ return lotteryId; }
	}
	/// <summary>
	/// Wait.
	/// </summary>
	public ushort  Wait{
		get{ return wait; }
	}
	/// <summary>
	/// Type of the article.
	/// </summary>
	public ArticleType ArticleType{
		get{ return articleType; }
	}
	/// <summary>
	/// Article identifier.
	/// </summary>
	public uint  ArticleId{
		get{ return articleId; }
	}
	/// <summary>
	/// Number.
	/// </summary>
	public ushort  Num{
		get{ return num; }
	}

	//----------------------------
	
	/// <summary>
	/// Flag up.
	/// </summary>
	public bool  IsLimitedEvent{
		get{ return ( flag & 0x0001 ) != 0; }
	}
	public bool  IsImu{
		get{ return ( flag & 0x0002 ) != 0; }
	}
	public bool  IsAdultNotTraveler{
		get{ return ( flag & 0x0004 ) != 0; }
	}
	public bool  IsWeaponSlash{
		get{ return ( flag & 0x0008 ) != 0; }
	}
	public bool  IsWeaponBlow{
		get{ return ( flag & 0x0010 ) != 0; }
	}
	public bool  IsWeaponShoot{
		get{ return ( flag & 0x0020 ) != 0; }
	}
	public string  Date{
		get{ return date; }
	}
	//----------------------------

	// Saveメソッド.
	// ここでシリアライズに対して引き渡す値を設定します
	public
	void  GetObjectData( SerializationInfo info , StreamingContext context )
	{
		info.AddValue("id"          , id        , typeof( uint ) );
		info.AddValue("lottery_id"  , lotteryId , typeof( uint ) );
		info.AddValue("wait"        , wait      , typeof( ushort ) );
		// Keys here must match the names read back in the serialization constructor; a key written
		// under another name silently falls back to the default on load.
		info.AddValue("article_type", articleType.ToString() , typeof( string ) );
		info.AddValue("article_id"  , articleId , typeof( uint ) );
		info.AddValue("num"         , num       , typeof( ushort ) );
		info.AddValue("flag"        , flag      , typeof( uint ) );
		info.AddValue("date"        , date      , typeof( string ) );
	}

	//----------------------

	public bool TestLottery( HumanData hd , bool isImu )
	{
		if( ! testFlag( hd, isImu ) )
			return false;
		return true;
	}

	/// <summary>
	/// Conditions are checked in order: limited event, imu, then the character checks. With flag
	/// 0x0012, the row passes only when imu is true and hd, if given, wields a Blow weapon. A null
	/// hd skips all character checks, so only the first two conditions can reject the row.
	/// </summary>
	private bool testFlag( HumanData hd , bool imu )
	{
		if( IsLimitedEvent ) // 期間限定イベント中
		{
			var limitedEvent = Master.GetLimitedEventRecord();

			// A missing limited event record rejects the row just as a closed holding period does.
			if( limitedEvent == null
			 || ! limitedEvent.IsHoldingPeriod )	// 開催期間外
				return false;
		}

		if( IsImu
		&& ! imu )
			return false;

		if( hd != null )
		{
			if( IsAdultNotTraveler
			&& !( hd.IsAdult && ! hd.IsTraveler ) )
				return false;
			
			if( IsWeaponSlash && hd.WeaponAttribute != WeaponAttribute.Slash )
				return false;
			
			if( IsWeaponBlow && hd.WeaponAttribute != WeaponAttribute.Blow )
				return false;
			
			if( IsWeaponShoot && hd.WeaponAttribute != WeaponAttribute.Shoot )
				return false;
		}

		return true;
	}
}
