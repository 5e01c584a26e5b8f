/*
 * Holds one sale row that ties a shop entry to a purchase limit and a sale price; the row is built
 * from server JSON or from the binary cache. MasterShop scans Master.Sale for rows whose
 * MasterShopId equals its own id and reads LimitCount and LimitPrice from the one it picks. Shop
 * resolves the link in the opposite direction.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

//------------------------------------
// セール
//------------------------------------
[Serializable]
public class MasterSale : ISerializable
{
	private uint		saleId;
	private uint		masterShopId;
	private uint		limitCount;
	private uint		limitPrice;
	private string		date;

	/// <summary>
	/// Not serialized; Shop fills it lazily on first read.
	/// </summary>
	[NonSerialized] private MasterShop	shop;

	// JSONの内容をデータベースに格納
	public MasterSale( Dictionary< string , object > json )
	{
		saleId       = (!json.ContainsKey("sale_id"        ))? 0			: uint.Parse(  (string)json["sale_id"        ] );
		masterShopId = (!json.ContainsKey("master_shop_id" ))? 0			: uint.Parse(  (string)json["master_shop_id" ] );
		// The JSON key limit_sale fills limitCount. The cached form uses different, camelCase
		// keys, so the JSON and cache key names cannot be swapped.
		limitCount   = (!json.ContainsKey("limit_sale"     ))? 0			: uint.Parse(  (string)json["limit_sale"     ] );
		limitPrice   = (!json.ContainsKey("limit_price"    ))? 0			: uint.Parse(  (string)json["limit_price"    ] );
		date         = (!json.ContainsKey("date"           ))? null			: (string)json["date"];
	}

	// Save core
	public MasterSale( SerializationInfo info , StreamingContext context )
	{
		// Each field recovers on its own: a key missing from the stored data leaves 0 or null
		// instead of failing the record.
		try{ saleId       = ( uint	)info.GetValue("saleId"			, typeof( uint		) ); }catch(SerializationException e){ saleId       = 0;	}
		try{ masterShopId = ( uint	)info.GetValue("masterShopId"	, typeof( uint		) ); }catch(SerializationException e){ masterShopId = 0;	}
		try{ limitCount   = ( uint	)info.GetValue("limitCount"		, typeof( uint		) ); }catch(SerializationException e){ limitCount   = 0;	}
		try{ limitPrice   = ( uint	)info.GetValue("limitPrice"		, typeof( uint		) ); }catch(SerializationException e){ limitPrice   = 0;	}
		try{ date         = ( string )info.GetValue("date"			, typeof( string	) ); }catch(SerializationException e){ date         = null;	}
	}

	// Saveメソッド.
	// ここでシリアライズに対して引き渡す値を設定します
	public void  GetObjectData( SerializationInfo info , StreamingContext context )
	{
		info.AddValue("saleId"       , saleId		, typeof(uint) );
		info.AddValue("masterShopId" , masterShopId	, typeof(uint) );
		info.AddValue("limitCount"   , limitCount	, typeof(uint) );
		info.AddValue("limitPrice"   , limitPrice	, typeof(uint) );
		info.AddValue("date"         , date			, typeof(string) );
	}

	//----------------------

	public uint SaleId
	{
		get { return saleId; }
	}

	public uint MasterShopId
	{
		get { return masterShopId; }
	}

	public uint LimitCount
	{
		get { return limitCount; }
	}

	public uint LimitPrice
	{
		get { return limitPrice; }
	}
	
	public string Date
	{
		get { return date; }
	}

	public MasterShop Shop
	{
		get
		{
			// A failed lookup leaves shop null, so the next read searches again.
			if( shop == null )
			{
				shop = Master.FindMasterShop(masterShopId);
			}

			return shop;
		}
	}
}
