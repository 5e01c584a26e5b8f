/*
 * Holds one dungeon lottery row and decides whether a given party qualifies for it. The flag word
 * is a bitmask of dungeonFlags; each Is property tests one bit, and testFlag combines them in a
 * single pass over the party's active members. TestLottery first requires a quest to be completed
 * when finishedQuestId is non-zero, and only then applies testFlag. Loading and saving follow the
 * same pattern as the dungeon row: optional JSON keys, and a separate try/catch for each field on
 * deserialization, with 0 or null as the default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// 迷宮抽選ﾏｽﾀｰｸﾗｽ
/// </summary>
[System.Serializable]
public class MasterDungeonLottery : ISerializable
{
	/// <summary>
	/// 条件定義
	/// </summary>
	[System.Flags]
	private enum dungeonFlags
	{
		/// <summary>
		/// Bit values must match the numbers stored in the flag column. For example, flag 18 (2 +
		/// 16) sets onlyTwoMember and onlyKnightMember, so a party needs at least two active
		/// humans, one of them a knight.
		/// </summary>
		None			= (0),
		/// <summary>
		/// testFlag treats this bit as a requirement: the row is rejected unless at least one
		/// active member is a player.
		/// </summary>
		onlyPlayerParty	= 1 << 0,			// ﾌﾟﾚｲﾔｰのみのﾊﾟｰﾃｨでないﾁｪｯｸを外す
		onlyTwoMember	= 1 << 1,			// 2人以上のみのﾊﾟｰﾃｨかどうかをﾁｪｯｸする
		onlyThreeMember	= 1 << 2,			// 3人以上
		onlyImuMember	= 1 << 3,			// 特定のｲﾑﾒﾝﾊﾞｰを含む

		onlyKnightMember= 1 << 4,			// 特定の職に属するﾒﾝﾊﾞｰ必須
		onlyStrikerMember= 1 << 5,			// 特定の職に属するﾒﾝﾊﾞｰ必須
		onlyGunnerMember= 1 << 6,			// 特定の職に属するﾒﾝﾊﾞｰ必須

		onlyChildParty	= 1 << 7,			// 子供だけでｸﾘｱ可能

		/// <summary>
		/// Exposed only through IsConfirm; testFlag does not check this bit.
		/// </summary>
		confirm			= 1 << 8,			// 確認するのみ

		/// <summary>
		/// The weapon bits are checked only against the WeaponAttribute of active player members.
		/// </summary>
		weaponSlash		= 1 << 9,			// ｿｰﾄﾞが混じっている
		weaponBlow		= 1 << 10,			// 大剣が混じっている
		weaponShoot		= 1 << 11,			// 弓が混じっている
	}



	private uint id;					// 抽選ID
	private uint lotteryId;				// 抽選グループ
	private ushort wait;				// 抽選を解除するのに必要な期間
	private uint stageId;				// ﾘｻﾞﾙﾄﾊﾟｰﾃｨデータ
	/// <summary>
	/// Raw dungeonFlags bitmask, stored as uint and cast against each flag in the Is properties.
	/// </summary>
	private uint flag;					// 抽選条件
	private uint finishedQuestId;		// 指定クエストをこなしていた時に、その依頼人との話し合い終わり
	private string message;				// 指定クエストをこなしていた時のメッセージ
	private string date;				// 抽選時刻




	public MasterDungeonLottery(Dictionary<string, object> json)
	{
		// A missing key gives 0 or null, and a present value must be numeric text for the Parse
		// calls.
		this.id					= (!json.ContainsKey("id")					? 0											: uint.Parse((string)json["id"]));
		this.lotteryId			= (!json.ContainsKey("lottery_id")			? 0											: uint.Parse((string)json["lottery_id"]));
		this.wait				= (!json.ContainsKey("wait")				? (ushort)0									: ushort.Parse((string)json["wait"]));
		this.stageId			= (!json.ContainsKey("stage_id")			? 0											: uint.Parse((string)json["stage_id"]));
		// The bitmask is given as decimal text, for example "18" for bits 1 and 4.
		this.flag				= (!json.ContainsKey("flag")				? 0											: uint.Parse((string)json["flag"]));
		this.finishedQuestId	= (!json.ContainsKey("finished_quest_id")	? 0											: uint.Parse((string)json["finished_quest_id"]));
		this.message			= (!json.ContainsKey("message")				? null										: (string)json["message"]);
		this.date				= (!json.ContainsKey("date")				? null										: (string)json["date"]);
	}


	public MasterDungeonLottery(SerializationInfo info, StreamingContext context)
	{
		// GetValue throws SerializationException for a missing name, and the catch then sets that
		// field alone to its default.
		try	{	this.id					= (uint)info.GetValue("id",							typeof(uint));		}	catch (SerializationException)	{	this.id					= 0;			}	
		try	{	this.lotteryId		    = (uint)info.GetValue("lottery_id",					typeof(uint));		}	catch (SerializationException)	{	this.lotteryId			= 0;			}	
		try	{	this.wait			    = (ushort)info.GetValue("wait",						typeof(ushort));	}	catch (SerializationException)	{	this.wait				= 0;			}	
		try	{	this.stageId		    = (uint)info.GetValue("stage_id",					typeof(uint));		}	catch (SerializationException)	{	this.stageId			= 0;			}	
		try	{	this.flag				= (uint)info.GetValue("flag",						typeof(uint));		}	catch (SerializationException)	{	this.flag				= 0;			}	
		try	{	this.finishedQuestId    = (uint)info.GetValue("finished_quest_id",			typeof(uint));		}	catch (SerializationException)	{	this.finishedQuestId	= 0;			}	
		try	{	this.message			= (string)info.GetValue("message",					typeof(string));	}	catch (SerializationException)	{	this.message			= null;			}	
		try	{	this.date				= (string)info.GetValue("date",						typeof(string));	}	catch (SerializationException)	{	this.date				= null;			}	
	}




	/// <summary>
	/// 指定条件の抽選されるかテストする
	/// </summary>
	public bool TestLottery(PartyManager.PartyData pd)
	{
		// 完了したクエストのチェック
		if(this.finishedQuestId != 0)
		{
			// The quest gate runs before any party check, so a row whose quest is not completed is
			// rejected whatever the party is.
			if(WorldData.PlayerData.IsCompletedQuest(this.finishedQuestId, false) != true)
				return false;		// 抽選条件不成立
		}

		// 各フラグのチェック
		if(testFlag(pd) != true)
			return false;			// 抽選条件不成立
		
		// Reached only when the quest gate and every flag test in testFlag have passed.
		return true;			// 抽選条件成立
	}


	/// <summary>
	/// IDﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint Id
	{
		get { return this.id; }
	}
	/// <summary>
	/// 抽選ｸﾞﾙｰﾌﾟﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint LotteryId
	{
		get { return this.lotteryId; }
	}
	/// <summary>
	/// 抽選を解除するのに必要な期間ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public ushort Wait
	{
		get { return this.wait; }
	}
	/// <summary>
	/// ﾘｻﾞﾙﾄﾊﾟｰﾃｨﾃﾞｰﾀﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint StageId
	{
		get { return this.stageId; }
	}
	/// <summary>
	/// ﾌﾟﾚｲﾔｰのみのﾊﾟｰﾃｨでないﾁｪｯｸを外すﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsPlayer
	{
		// Each Is property masks one bit. Several bits can be set at once, and testFlag requires
		// all of the set bits to be satisfied.
		get { return ((this.flag & (uint)dungeonFlags.onlyPlayerParty) != 0); }
	}
	/// <summary>
	/// 2人以上のみのﾊﾟｰﾃｨかどうかをﾁｪｯｸするﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsTwoMember 
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyTwoMember) != 0); }
	}
	/// <summary>
	/// 3人以上ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsThreeMember 
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyThreeMember) != 0); }
	}
	/// <summary>
	/// 特定のｲﾑﾒﾝﾊﾞｰを含むﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsImu
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyImuMember) != 0); }
	}
	/// <summary>
	/// 特定の職に属するﾒﾝﾊﾞｰ必須ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsKnight
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyKnightMember) != 0); }
	}
	/// <summary>
	/// 特定の職に属するﾒﾝﾊﾞｰ必須ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsStriker
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyStrikerMember) != 0); }
	}
	/// <summary>
	/// 特定の職に属するﾒﾝﾊﾞｰ必須ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsGunner
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyGunnerMember) != 0); }
	}
	/// <summary>
	/// 子供だけでｸﾘｱ可能ﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsChildOnly
	{
		get { return ((this.flag & (uint)dungeonFlags.onlyChildParty) != 0); }
	}
	/// <summary>
	/// 確認するのみﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsConfirm
	{
		get { return ((this.flag & (uint)dungeonFlags.confirm) != 0); }
	}
	/// <summary>
	/// ｿｰﾄﾞが混じっているﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsWeaponSlash
	{
		get { return ((this.flag & (uint)dungeonFlags.weaponSlash) != 0); }
	}
	/// <summary>
	/// 大剣が混じっているﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsWeaponBlow
	{
		get { return ((this.flag & (uint)dungeonFlags.weaponBlow) != 0); }
	}
	/// <summary>
	/// 弓が混じっているﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public bool IsWeaponShoot
	{
		get { return ((this.flag & (uint)dungeonFlags.weaponShoot) != 0); }
	}
	/// <summary>
	/// 指定クエストをこなしていた時に、その依頼人との話し合い終わりﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public uint FinishedQuestId
	{
		get { return this.finishedQuestId; }
	}
	/// <summary>
	/// 指定クエストをこなしていた時のﾒｯｾｰｼﾞﾌﾟﾛﾊﾟﾃｨ
	/// </summary>
	public string Message
	{
		get { return this.message; }
	}
	/// <summary>
	/// 抽選時刻ﾌﾟﾛﾊﾟﾃｨ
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
		info.AddValue("id",					this.id,				typeof(uint));
		info.AddValue("lottery_id",			this.lotteryId,			typeof(uint));
		info.AddValue("wait",				this.wait,				typeof(ushort));
		info.AddValue("stage_id",			this.stageId,			typeof(uint));
		info.AddValue("flag",				this.flag,				typeof(uint));
		info.AddValue("finished_quest_id",	this.finishedQuestId,	typeof(uint));
		info.AddValue("message",			this.message,			typeof(string));
		info.AddValue("date",				this.date,				typeof(string));
	}



	/// <summary>
	/// 各条件のチェック
	/// </summary>
	/// <param name='pd'>
	/// Pd.
	/// </param>
	private bool testFlag(PartyManager.PartyData pd)
	{
		
		// A null party skips every check and passes, so TestLottery then depends only on the quest
		// gate.
		if(pd != null)
		{
			bool exitPlayer = false;	// ﾌﾟﾚｲﾔｰが存在する
			bool exitImu = false;		// 特定のｲﾑが存在する
			bool exitKnight = false;	// ﾅｲﾄﾒﾝﾊﾞｰが存在する
			bool exitStriker = false;	// ｽﾄﾗｲｶｰﾒﾝﾊﾞｰが存在する
			bool exitGunner = false;	// ｶﾞﾝﾅｰﾒﾝﾊﾞｰが存在する
			bool exitWeaponSlash = false;
			bool exitWeaponBlow = false;
			bool exitWeaponShoot = false;
			int memberCount = 0;		// 実働ﾒﾝﾊﾞｰ数

			// 各ﾒﾝﾊﾞｰのﾁｪｯｸ
			for(int index=0; index<pd.Members.Count; index++)
			{
				// Null and inactive members are skipped entirely: they do not count toward the
				// member minimums and do not satisfy any presence check.
				PartyManager.PartyData.PartyMember member = pd.Members[index];
				if(member != null && member.IsActive)
				{
					// 抽選条件が子供のみで大人がいる場合
					if(IsChildOnly == true && member.IsAdult == true)
						return false;	// 抽選条件不成立

					// プレイヤーのタイプ、武器タイプをチェック
					if(member.IsPlayer)
					{
						// A weapon match is recorded only when its flag is requested and only for
						// a player member, so a non-player carrying that weapon does not satisfy
						// it.
						exitPlayer = true;
						if(IsWeaponSlash == true && member.WeaponAttribute == WeaponAttribute.Slash)
							exitWeaponSlash = true;
						if(IsWeaponBlow == true && member.WeaponAttribute == WeaponAttribute.Blow)
							exitWeaponBlow = true;
						if(IsWeaponShoot == true && member.WeaponAttribute == WeaponAttribute.Shoot)
							exitWeaponShoot = true;
					}

					// 抽選条件が”ナイト”、”ｽﾄﾗｲｶｰ”、”ｶﾞﾝﾅｰ”いずれかの場合
					if(member.IsHuman != false) 
					{
						// ナイト判定
						if(member.IsKnight)
							exitKnight = true;

						// ｽﾄﾗｲｶｰ判定
						if(member.IsStriker)
							exitStriker = true;
						
						// ガンナー判定
						if(member.IsGunner)
							exitGunner = true;

						// Only active humans are counted, so Imu members do not help reach the
						// two-member or three-member minimums. Knight, striker and gunner are
						// checked only on humans.
						memberCount += 1;
					}
					// ｲﾑｲﾑ判定
					else if(member.IsImu != false)
					{
						// Because of the else-if, a member that counts as human is never also
						// recorded as Imu.
						exitImu = true;
					}
				}
			}	

			// 3人以上
			if(IsThreeMember != false && memberCount < 3)
				return false;	// 抽選条件不成立

			// 2人以上
			if(IsTwoMember != false && memberCount < 2)
				return false;	// 抽選条件不成立

			// ﾌﾟﾚｲﾔｰ判定
			if(IsPlayer != false && exitPlayer != true)
				return false;	// 抽選条件不成立

			// ナイト判定
			if(IsKnight != false && exitKnight != true)
				return false;	// 抽選条件不成立

			// ｽﾄﾗｲｶｰ判定
			if(IsStriker != false && exitStriker != true)
				return false;	// 抽選条件不成立

			// ガンナー判定
			if(IsGunner != false && exitGunner != true)
				return false;	// 抽選条件不成立

			// ｲﾑｲﾑ判定
			if(IsImu != false && exitImu != true)
				return false;	// 抽選条件不成立

			// 剣判定
			if(IsWeaponSlash != false && exitWeaponSlash != true)
				return false;	// 抽選条件不成立

			// 槌判定
			if(IsWeaponBlow != false && exitWeaponBlow != true)
				return false;	// 抽選条件不成立

			// 弓判定
			if(IsWeaponShoot != false && exitWeaponShoot != true)
				return false;	// 抽選条件不成立
		}

		// Returned when pd is null or when every requested condition holds. For example, with
		// onlyThreeMember set, a party of two active humans plus an Imu fails earlier, because
		// memberCount is 2.
		return true;
	}
	
}
