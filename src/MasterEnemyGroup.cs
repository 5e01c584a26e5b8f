/*
 * Holds one enemy group, with nine enemy ids, a leader id, a reward lottery id and exp. It is
 * filled from a parsed dictionary of strings or from a serialization stream and written back by
 * GetObjectData under the same names. GetEnemyId turns a zero-based slot index into one of the
 * nine ids, and IsEmpty scans all nine through it, treating 0 as an empty slot.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;


[Serializable()]
public class MasterEnemyGroup : ISerializable {
	/// <summary>
	/// Equals the number of enemyId fields and the cases GetEnemyId handles, 0 through 8. IsEmpty
	/// loops up to this bound, so adding a slot means changing the fields, GetEnemyId and this
	/// constant together.
	/// </summary>
	public const int EnemyNumLimit = 9;
	private uint id;
	private uint enemyId_1;
	private uint enemyId_2;
	private uint enemyId_3;
	private uint enemyId_4;
	private uint enemyId_5;
	private uint enemyId_6;
	private uint enemyId_7;
	private uint enemyId_8;
	private uint enemyId_9;
	private uint rewardLotteryId;
	private uint leaderEnemyId;
	private uint exp;
	private string date;

	/// <summary>
	/// Unlike the other master constructors, every key except leader_enemy_id is required here. An
	/// absent key makes the dictionary indexer throw KeyNotFoundException, and each value must be a
	/// string for its cast. date is stored as given, without parsing.
	/// </summary>
	public MasterEnemyGroup(Dictionary<string, object> json) {
		id = uint.Parse((string)json["id"]);
		enemyId_1 = uint.Parse((string)json["enemy_id_1"]);
		enemyId_2 = uint.Parse((string)json["enemy_id_2"]);
		enemyId_3 = uint.Parse((string)json["enemy_id_3"]);
		enemyId_4 = uint.Parse((string)json["enemy_id_4"]);
		enemyId_5 = uint.Parse((string)json["enemy_id_5"]);
		enemyId_6 = uint.Parse((string)json["enemy_id_6"]);
		enemyId_7 = uint.Parse((string)json["enemy_id_7"]);
		enemyId_8 = uint.Parse((string)json["enemy_id_8"]);
		enemyId_9 = uint.Parse((string)json["enemy_id_9"]);
		rewardLotteryId = uint.Parse((string)json["reward_lottery_id"]);
		// leader_enemy_id is the only optional key; without it the leader is 0, the same value
		// used for an empty enemy slot.
		if(json.ContainsKey("leader_enemy_id")) {
			leaderEnemyId = uint.Parse((string)json["leader_enemy_id"]);
		} else {
			leaderEnemyId = 0U;
		}
		exp = uint.Parse((string)json["exp"]);
		date = (string)json["date"];
	}

	/// <summary>
	/// Every field is read through UnityUtility.GetSerializationInfoValue, using the same names
	/// GetObjectData writes, and each result is cast straight to the field type.
	/// </summary>
	public MasterEnemyGroup(SerializationInfo info, StreamingContext context) {
		id = (uint) UnityUtility.GetSerializationInfoValue(info, "id", typeof(uint));
		enemyId_1 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_1", typeof(uint));
		enemyId_2 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_2", typeof(uint));
		enemyId_3 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_3", typeof(uint));
		enemyId_4 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_4", typeof(uint));
		enemyId_5 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_5", typeof(uint));
		enemyId_6 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_6", typeof(uint));
		enemyId_7 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_7", typeof(uint));
		enemyId_8 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_8", typeof(uint));
		enemyId_9 = (uint) UnityUtility.GetSerializationInfoValue(info, "enemy_id_9", typeof(uint));
		rewardLotteryId = (uint) UnityUtility.GetSerializationInfoValue(info, "reward_lottery_id", typeof(uint));
		leaderEnemyId = (uint) UnityUtility.GetSerializationInfoValue(info, "leader_enemy_id", typeof(uint));
		exp = (uint) UnityUtility.GetSerializationInfoValue(info, "exp", typeof(uint));
		date = (string) UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}

	public uint Id {
		get { return id; }
	}

	public uint EnemyId_1 {
		get { return enemyId_1; }
	}

	public uint EnemyId_2 {
		get { return enemyId_2; }
	}

	public uint EnemyId_3 {
		get { return enemyId_3; }
	}

	public uint EnemyId_4 {
		get { return enemyId_4; }
	}

	public uint EnemyId_5 {
		get { return enemyId_5; }
	}

	public uint EnemyId_6 {
		get { return enemyId_6; }
	}

	public uint EnemyId_7 {
		get { return enemyId_7; }
	}

	public uint EnemyId_8 {
		get { return enemyId_8; }
	}

	public uint EnemyId_9 {
		get { return enemyId_9; }
	}

	public uint RewardLotteryId {
		get { return rewardLotteryId; }
	}

	public uint LeaderEnemyId {
		get { return leaderEnemyId; }
	}

	public uint Exp {
		get { return exp; }
	}

	public string Date {
		get { return date; }
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("id", id, typeof(uint));
		info.AddValue("enemy_id_1", enemyId_1, typeof(uint));
		info.AddValue("enemy_id_2", enemyId_2, typeof(uint));
		info.AddValue("enemy_id_3", enemyId_3, typeof(uint));
		info.AddValue("enemy_id_4", enemyId_4, typeof(uint));
		info.AddValue("enemy_id_5", enemyId_5, typeof(uint));
		info.AddValue("enemy_id_6", enemyId_6, typeof(uint));
		info.AddValue("enemy_id_7", enemyId_7, typeof(uint));
		info.AddValue("enemy_id_8", enemyId_8, typeof(uint));
		info.AddValue("enemy_id_9", enemyId_9, typeof(uint));
		info.AddValue("reward_lottery_id", rewardLotteryId, typeof(uint));
		info.AddValue("leader_enemy_id", leaderEnemyId, typeof(uint));
		info.AddValue("exp", exp, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}

	/// <summary>
	/// ofs is zero-based: 0 returns enemyId_1 and 8 returns enemyId_9. Any other value, such as -1
	/// or 9, returns 0U, which looks the same as an empty slot.
	/// </summary>
	public uint GetEnemyId(int ofs) {
		switch(ofs) {
		case 0:
			return enemyId_1;
		case 1:
			return enemyId_2;
		case 2:
			return enemyId_3;
		case 3:
			return enemyId_4;
		case 4:
			return enemyId_5;
		case 5:
			return enemyId_6;
		case 6:
			return enemyId_7;
		case 7:
			return enemyId_8;
		case 8:
			return enemyId_9;
		default:
			return 0U;
		}
	}

	/// <summary>
	/// True only when all nine slots hold 0; leaderEnemyId, rewardLotteryId and exp are not
	/// checked. For example, a group whose only non-zero id is enemyId_5 = 12 returns false at i =
	/// 4.
	/// </summary>
	public bool IsEmpty {
		get {
			for(int i = 0 ; i < EnemyNumLimit ; i++) {
				if(GetEnemyId(i) != 0U) {
					return false;
				}
			}
			return true;
		}
	}
}
