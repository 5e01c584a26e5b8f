using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// 配布ﾏｽﾀｰｸﾗｽ
/// </summary>
[System.Serializable]
public class MasterDistribution : ISerializable
{
	//
	private uint id;			// 配布ID
	private uint categoryId;	// 配布カテゴリ
	private string articleType;	// 記事の種類（アイテムや装備）
	private uint articleId;		// 記事のID
	private ushort num;			// 記事の数
	private string date;


	/// <summary>
	/// 実行時エラー回避のため、SerializationInfo,StreamingContextを実装
	/// </summary>
	public MasterDistribution(SerializationInfo info, StreamingContext context)
	{
		this.id					= (uint  )UnityUtility.GetSerializationInfoValue(info, "id", typeof(uint));
		this.categoryId			= (uint  )UnityUtility.GetSerializationInfoValue(info, "category_id", typeof(uint));
		this.articleType		= (string)UnityUtility.GetSerializationInfoValue(info, "article_type", typeof(string));
		this.articleId			= (uint  )UnityUtility.GetSerializationInfoValue(info, "article_id", typeof(uint));
		this.num				= (ushort)UnityUtility.GetSerializationInfoValue(info, "num", typeof(ushort));
		this.date				= (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}


	/// <summary>
	/// Unlike MasterDungeon, no key is optional; every key must be present and numeric fields must
	/// be strings.
	/// </summary>
	public MasterDistribution(Dictionary<string, object> json)
	{
		this.id					= uint.Parse((string)json["id"]);
		this.categoryId			= uint.Parse((string)json["category_id"]);
		this.articleType		= (string)json["article_type"];
		this.articleId			= uint.Parse((string)json["article_id"]);
		// num is a ushort, so counts above 65535 fail to parse.
		this.num				= ushort.Parse((string)json["num"]);
		this.date				= (string)json["date"];
	}



	/// <summary>
	/// IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint Id
	{
		get { return this.id; }
	}
	/// <summary>
	/// 配布カテゴリﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint CategoryId
	{
		get { return this.categoryId; }
	}
	/// <summary>
	/// 記事の種類（アイテムや装備）ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public ArticleType ArticleType
	{
		// Parsed on each access; an unrecognised article_type string surfaces here, not at load
		// time.
		get { return EnumUtility.Parse<ArticleType>(this.articleType); }
	}
	/// <summary>
	/// 記事のIDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint ArticleId
	{
		get { return this.articleId; }
	}
	/// <summary>
	/// 記事の数ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public ushort Num
	{
		get { return this.num; }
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
		info.AddValue("id",				this.id,				typeof(uint));
		info.AddValue("category_id",	this.categoryId,		typeof(uint));
		info.AddValue("article_type",	this.articleType,		typeof(string));
		info.AddValue("article_id",		this.articleId,			typeof(uint));
		info.AddValue("num",			this.num,				typeof(ushort));
		info.AddValue("date",			this.date,				typeof(string));
	}


	/// <summary>
	/// 配布カテゴリ列挙定数
	/// </summary>
	public enum CategoryIDs
	{
		/// <summary>
		/// These values are matched against categoryId numbers in master data, so existing numbers
		/// must not be renumbered or reused.
		/// </summary>
		None				= 0,
		InitializeNPC_1		= 1,			// デフォルトNPC編成用1
		InitializeNPC_2		= 2,			// デフォルトNPC編成用2
		InitializeNPC_3		= 3,			// デフォルトNPC編成用3
		InitializeNPC_4		= 4,			// デフォルトNPC編成用4
		InitializeNPC_5		= 5,			// デフォルトNPC編成用5
		InitializeNPC_6		= 6,			// デフォルトNPC編成用6
		InitializeNPC_7		= 7,			// デフォルトNPC編成用7
		InitializeNPC_8		= 8,			// デフォルトNPC編成用8
		InitializeNPC_9		= 9,			// デフォルトNPC編成用9
		InitializeNPC_10	=10,			// デフォルトNPC編成用10
		InitializeNPC_11	=11,			// デフォルトNPC編成用11
		InitializeNPC_12	=12,			// デフォルトNPC編成用12
		InitializeNPC_13	=13,			// デフォルトNPC編成用13
		InitializeNPC_14	=14,			// デフォルトNPC編成用14
		InitializeNPC_15	=15,			// デフォルトNPC編成用15
		InitializeNPC_16	=16,			// デフォルトNPC編成用16
		/// <summary>
		/// Only the player entry follows the sixteen NPC entries; new categories go after the last
		/// value to keep the numbering stable.
		/// </summary>
		InitializePC_1		=17,

		Student				=18,			//	学生
		Adult				=19,			//	一般大人
		Traveler			=20,			//	旅人

		Knight				=21,			//	騎士
		KnightLeader		=22,			//	騎士団長
		Striker				=23,			// ｽﾄﾗｲｶｰ
		StrikerLeader		=24,			// ｽﾄﾗｲｶｰﾘｰﾀﾞｰ
		Gunner				=25,			// ｶﾞﾝﾅｰ
		GunnerLeader		=26,			// ｶﾞﾝﾅｰﾘｰﾀﾞｰ

		King				=27,			// 王様

		DDWinKnight			=28,			// 騎士DD祭優勝
		DDWinStriker		=29,			//スト魂DD祭優勝
		DDWinGunner			=30,			//ｶﾞﾝｺﾞｰDD祭優勝
		DDCupSecond			=31,			//悠久のDD悲劇（DD祭の2位を所持）

		HeroKnight			=32,			// 勇者騎士
		HeroStriker			=33,			// 勇者ｽﾄﾗｲｶｰ
		HeroGunner			=34,			// 勇者ｶﾞﾝﾅｰ

		KnightsChivalricChamp = 35,			// 騎士杯3位以内入賞
		KnightsChivalricSecond = 36,		// 騎士杯3位以内入賞
		KnightsChooseChamp = 37,			// 騎士杯の代替 中学大会3位以内入賞
		KnightsChooseSecond = 38,			// 騎士杯の代替 中学大会2位以内入賞
		StrikersLeagueChamp = 39,			// ｽﾄﾗｲｶｰﾘｰｸﾞ優勝(大人の部)
		StrikersLeagueSecond = 40,			// ｽﾄﾗｲｶｰﾘｰｸﾞ準優勝(大人の部)
		EnaConChamp = 41,					// ｴﾅｺﾝ3位以内入賞(大人の部)
		EnaConMember = 42,					// ｴﾅｺﾝ3位以内入賞(同好会ﾒﾝﾊﾞｰ)
		FishingChamp = 43,					// 釣り大会優勝(大人の部)
		FishingSecond = 44,					// 釣り大会準優勝(大人の部)
		FishingThird = 45,					// 釣り大会三位(大人の部)
	}
}
