/*
 * Represents one dungeon master row and derives display and eligibility values from it. Rows come
 * from a JSON dictionary or from a SerializationInfo, and in both cases a missing key leaves that
 * field at 0 or null instead of failing the load. The area is kept as a ushort and mapped to one
 * of four Categories through static AreaName tables; Category does this lookup lazily and caches
 * the result in a non-serialized field. Other getters turn the difficulty byte into a star string,
 * the license string into DungeonLicense and its system text, and the begin and end strings into
 * an active-now test.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// 迷宮ﾏｽﾀｰｸﾗｽ
/// </summary>
[System.Serializable]
public class MasterDungeon : ISerializable
{
	/// <summary>
	/// Marked NonSerialized and never written by GetObjectData, so after either constructor it
	/// starts at None and is recomputed by Category on first read.
	/// </summary>
	[NonSerialized] private Categories category = Categories.None; // カテゴリー
	
	private uint id;				// 迷宮ID
	/// <summary>
	/// Holds an AreaName value narrowed to ushort; Area casts it back.
	/// </summary>
	private ushort area;			// 迷宮名が属する地区名（AreaNames）
	private string name;			// 名称
	private uint stageNum;			// 迷宮の分割ステージ数
	private uint firstStageId;		// 迷宮の最初の分割ステージID
	private uint dustItemId;		// 迷宮のクリアで必要としない入手物になったアイテムID
	private uint swapItemId;		// 迷宮のクリアで必要としない入手物が、入れ替わってなるアイテムID
	private byte difficulty;		// 難易度
	private string description;	// 説明文
	private string license;		// 資格判定に使われる
	private string begDate;		// 開始時刻
	private string endDate;		// 終端時刻
	private string date;



	//----------------------------------------------
	// カテゴリー定義
	//----------------------------------------------

	/// <summary>
	/// 迷宮カテゴリー
	/// </summary>
	public enum Categories
	{
		/// <summary>
		/// None also means "not resolved yet" for the cached category field, and the Category
		/// search skips it.
		/// </summary>
		None = 0,
		/// <summary>
		/// Every member other than None needs its own case in GetCategoryAreas, because Category
		/// iterates the array that method returns for each member.
		/// </summary>
		NorthForest,
		Mountain,
		OldCity,
		Challenge
	}

	/// <summary>
	/// 迷宮カテゴリーに表示される迷宮の地域リスト
	/// </summary>
	private static readonly AreaName[] category1Areas = new AreaName[]
	{
		AreaName.dungeon_1,
		AreaName.dungeon_1_k,
		AreaName.dungeon_2_k,
		AreaName.dungeon_3_k,
		AreaName.dungeon_4_k
	};

	/// <summary>
	/// ﾏｽﾀｰﾃﾞｰﾀ：迷宮
	/// </summary>
	private static readonly AreaName[] category2Areas = new AreaName[]
	{
		AreaName.dungeon_1_s,
		AreaName.dungeon_2_s,
		AreaName.dungeon_3_s,
		AreaName.dungeon_4_s,
	};

	/// <summary>
	/// ﾏｽﾀｰﾃﾞｰﾀ：迷宮
	/// </summary>
	private static readonly AreaName[] category3Areas = new AreaName[]
	{
		AreaName.dungeon_1_m,
		AreaName.dungeon_2_m,
		AreaName.dungeon_3_m,
		AreaName.dungeon_4_m,
	};


	/// <summary>
	/// ﾏｽﾀｰﾃﾞｰﾀ：迷宮
	/// </summary>
	private static readonly AreaName[] category4Areas = new AreaName[]
	{
		AreaName.dungeon_challenge1,
		AreaName.dungeon_challenge2,
		AreaName.dungeon_challenge3,
		AreaName.dungeon_challenge4,
	};





	//----------------------------------------------
	// メソッド
	//----------------------------------------------

	public MasterDungeon(Dictionary<string, object> json)
	{
		// Every key is optional: a missing numeric key gives 0 and a missing string key gives
		// null. A key that is present must hold text, and uint.Parse throws on text that is not a
		// number.
		this.id				            = (!json.ContainsKey("id")               ? 0                          : uint.Parse((string)json["id"]));
		// The area arrives as an AreaName member name, is parsed to the enum, and is narrowed to
		// ushort. A missing key stores 0.
		this.area							= (!json.ContainsKey("area")             ? (ushort)0                  : (ushort)EnumUtility.Parse<AreaName>((string)json["area"]));
		this.name							= (!json.ContainsKey("name")             ? null                       : (string)json["name"]);
		this.stageNum						= (!json.ContainsKey("stage_num")        ? 0                          : uint.Parse((string)json["stage_num"]));
		this.firstStageId				    = (!json.ContainsKey("first_stage_id")   ? 0                          : uint.Parse((string)json["first_stage_id"]));
		this.dustItemId					    = (!json.ContainsKey("dust_item_id")     ? 0                          : uint.Parse((string)json["dust_item_id"]));
		this.swapItemId					    = (!json.ContainsKey("swap_item_id")     ? 0                          : uint.Parse((string)json["swap_item_id"]));
		this.difficulty					    = (!json.ContainsKey("difficulty")       ? (byte)0                    : byte.Parse((string)json["difficulty"]));
		this.description				    = (!json.ContainsKey("description")      ? null                       : (string)json["description"]);
		this.license					    = (!json.ContainsKey("license")          ? null                       : (string)json["license"]);
		this.begDate					    = (!json.ContainsKey("beg_date")         ? null                       : (string)json["beg_date"]);
		this.endDate					    = (!json.ContainsKey("end_date")         ? null                       : (string)json["end_date"]);
		this.date						    = (!json.ContainsKey("date")             ? null                       : (string)json["date"]);
	}


	/// <summary>
	/// Each field is read inside its own try, so a key that is absent from the stored data resets
	/// only that field to 0 or null. The GetUInt32 and GetString calls throw SerializationException
	/// when the name is not found, and the other fields are still read.
	/// </summary>
	public MasterDungeon(SerializationInfo info, StreamingContext context)
	{
		try	{	this.id					    = info.GetUInt32("id");				}	catch (SerializationException)	{	this.id					    = 0;			}	
		// The field is read as UInt16, matching the ushort type that GetObjectData writes for
		// "area".
		try	{	this.area				    = info.GetUInt16("area");			}	catch (SerializationException)	{	this.area					= 0;			}	
		try	{	this.name				    = info.GetString("name");			}	catch (SerializationException)	{	this.name					= null;			}	
		try	{	this.stageNum			    = info.GetUInt32("stage_num");		}	catch (SerializationException)	{	this.stageNum				= 0;			}	
		try	{	this.firstStageId		    = info.GetUInt32("first_stage_id");	}	catch (SerializationException)	{	this.firstStageId		    = 0;			}	
		try	{	this.dustItemId			    = info.GetUInt32("dust_item_id");	}	catch (SerializationException)	{	this.dustItemId			    = 0;			}	
		try	{	this.swapItemId			    = info.GetUInt32("swap_item_id");	}	catch (SerializationException)	{	this.swapItemId			    = 0;			}	
		try	{	this.difficulty			    = info.GetByte("difficulty");		}	catch (SerializationException)	{	this.difficulty			    = 0;			}	
		try	{	this.description		    = info.GetString("description");	}	catch (SerializationException)	{	this.description		    = null;			}	
		try	{	this.license			    = info.GetString("license");		}	catch (SerializationException)	{	this.license			    = null;			}	
		try	{	this.begDate			    = info.GetString("beg_date");		}	catch (SerializationException)	{	this.begDate			    = null;			}	
		try	{	this.endDate			    = info.GetString("end_date");		}	catch (SerializationException)	{	this.endDate			    = null;			}	
		try	{	this.date				    = info.GetString("date");			}	catch (SerializationException)	{	this.date				    = null;			}	
	}


	/// <summary>
	/// 指定カテゴリーの迷宮地域を取得する
	/// </summary>
	public static AreaName[] GetCategoryAreas(Categories category)
	{
		// Returns the shared static array itself, so callers must not change its elements. Any
		// other category, including None, returns null.
		switch(category)
		{
			case Categories.NorthForest:	return category1Areas;		//	秘境カテゴリー
			case Categories.Mountain:		return category2Areas;		//	冒険カテゴリー
			case Categories.OldCity:		return category3Areas;		//	秘密カテゴリー
			// Challenge maps to the fourth table, which holds the challenge areas.
			case Categories.Challenge:		return category4Areas;		//	秘密カテゴリー
		}
		return null;
	}




	//----------------------------------------------
	// プロパティ
	//----------------------------------------------


	/// <summary>
	/// カテゴリープロパティ
	/// </summary>
	public Categories Category
	{
		get 
		{
		    // The search runs only while the cache is None and AreaNameExt.IsEnable accepts the
		    // area. If the area is in none of the tables, the cache stays None and the search
		    // repeats on every read.
		    if(category == Categories.None && AreaNameExt.IsEnable(this.Area) == true)
		    {
				// The loop variable shadows the field of the same name, so the assignment below
				// needs this.category to reach the field.
				foreach(Categories category in System.Enum.GetValues(typeof(Categories)))
				{
					if(category == Categories.None)
						continue;
					foreach(AreaName area in GetCategoryAreas(category))
					{
						if(AreaNameExt.IsEqual(this.Area, area) == true)
						{
							this.category = category;
							// break leaves only the inner loop over areas; the outer loop goes on
							// to later categories. If IsEqual matched areas in more than one
							// table, the later category would overwrite the earlier one.
							break;
						}	
					}
				}
			}
			// Outside the loop the name refers to the field again, so this returns the cached or
			// newly found category.
			return category; 
		}
	}

	/// <summary>
	/// 迷宮IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint Id
	{
		get { return this.id; }
	}
	/// <summary>
	/// 迷宮名が属する地区名（AreaNames）ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public AreaName Area
	{
		get { return (AreaName)this.area; }
	}
	/// <summary>
	/// 名称ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}
	/// <summary>
	/// 迷宮の分割ステージ数ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint StageNum
	{
		get { return this.stageNum; }
	}
	/// <summary>
	/// 迷宮の最初の分割ステージIDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint FirstStageId
	{
		get { return this.firstStageId; }
	}
	/// <summary>
	/// 迷宮のクリアで必要としない入手物になったアイテムIDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint DustItemId
	{
		get { return this.dustItemId; }
	}
	/// <summary>
	/// 迷宮のクリアで必要としない入手物が、入れ替わってなるアイテムIDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint SwapItemId
	{
		get { return this.swapItemId; }
	}
	/// <summary>
	/// 難易度ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public byte Difficulty
	{
		get { return this.difficulty; }
	}
	/// <summary>
	/// 難易度の文字列を取得する
	/// </summary>
	public string DifficultyText
 	{
		get
		{
			// Adds one ★ for each point of difficulty, so difficulty 3 gives "★★★" and difficulty
			// 0 gives an empty string.
			string text = string.Empty;
			for(int index=0; index<this.difficulty; index++)
			{
				text += "★";
			}
			return text;
		}
	}
	/// <summary>
	/// 説明文ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Description
	{
		get { return this.description; }
	}
	/// <summary>
	/// 資格判定に使われるﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public DungeonLicense License
	{
		// A missing license (null) means DungeonLicense.All. Any other value is parsed again on
		// every read.
		get { return (this.license == null ? DungeonLicense.All : EnumUtility.Parse<DungeonLicense>(this.license)); }
	}
	/// <summary>
	/// ﾗｲｾﾝｽ要求条件ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string LicenseText
	{
		get 
		{
			// A license value with no case here yields null, so a new DungeonLicense member also
			// needs a text entry in this switch.
			switch(License)
			{
				case DungeonLicense.All:				return SystemTextExt.GetText(SystemText.DungeonLicenseAll);
				case DungeonLicense.Adult:				return SystemTextExt.GetText(SystemText.DungeonLicenseAdult);
				case DungeonLicense.AdultNotTraveler:	return SystemTextExt.GetText(SystemText.DungeonLicenseAdultNotTraveler);
				case DungeonLicense.Fighter:			return SystemTextExt.GetText(SystemText.DungeonLicenseFighter);
				case DungeonLicense.Knight:				return SystemTextExt.GetText(SystemText.DungeonLicenseKnight);
				case DungeonLicense.Striker:			return SystemTextExt.GetText(SystemText.DungeonLicenseStriker);
				case DungeonLicense.Gunner:				return SystemTextExt.GetText(SystemText.DungeonLicenseGunner);
				case DungeonLicense.DragonSlayer:		return SystemTextExt.GetText(SystemText.DungeonLicenseDragonSlayer);
				case DungeonLicense.PlayerOnly:			return SystemTextExt.GetText(SystemText.DungeonLicensePlayer);
				// Invittes reads SystemText.PlayerOfTheParty, not a key with the DungeonLicense
				// prefix.
				case DungeonLicense.Invittes:			return SystemTextExt.GetText(SystemText.PlayerOfTheParty);
			}
			return null;
		}
	}
	/// <summary>
	/// ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string BegDate
	{
		get { return this.begDate; }
	}
	/// <summary>
	/// ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string EndDate
	{
		get { return this.endDate; }
	}

	/// <summary>
	/// 現在の日付に依って有効か？
	/// </summary>
	public bool IsActiveDate
	{
		get
		{
			// `!string.IsNullOrEmpty(x) != false` is true when x has text. The date window applies
			// only when both bounds are set; if either bound is null or empty, the dungeon is
			// always active.
			if(!string.IsNullOrEmpty(this.begDate) != false &&
			   !string.IsNullOrEmpty(this.endDate) != false)
			{
				string nowDate = GameSystem.Instance.NowDateString;
				// The bounds are compared as strings, so this works only when both dates and
				// NowDateString use the same fixed-width, most-significant-first format. The
				// window includes its start and excludes its end: a now equal to begDate is
				// active, and a now equal to endDate is not.
				if(begDate.CompareTo(nowDate) <= 0 &&
				   endDate.CompareTo(nowDate) >  0)
				{
					return true;
				}
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Date
	{
		get { return this.date; }
	}
	

	/// <summary>
	/// Called when [serialization].
	/// </summary>
	/// <param name='info'>Info.</param>
	/// <param name='context'>Context.</param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Writes every field except the cached category. The keys mirror both constructors, and
		// area is written as ushort to match GetUInt16.
		info.AddValue("id",				this.id,				typeof(uint));
		info.AddValue("area",			this.area,				typeof(ushort));
		info.AddValue("name",			this.name,				typeof(string));
		info.AddValue("stage_num",		this.stageNum,			typeof(uint));
		info.AddValue("first_stage_id",	this.firstStageId,		typeof(uint));
		info.AddValue("dust_item_id",	this.dustItemId,		typeof(uint));
		info.AddValue("swap_item_id",	this.swapItemId,		typeof(uint));
		info.AddValue("difficulty",		this.difficulty,		typeof(byte));
		info.AddValue("description",	this.description,		typeof(string));
		info.AddValue("license",		this.license,			typeof(string));
		info.AddValue("beg_date",		this.begDate,			typeof(string));
		info.AddValue("end_date",		this.endDate,			typeof(string));
		info.AddValue("date",			this.date,				typeof(string));
	}
	
}
